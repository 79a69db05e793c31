using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LannoDor.Net
{
	/// <summary>
	/// Receives a file offered with CTCP DCC SEND: connects to the sender, writes what arrives to
	/// the file and acknowledges each block with the byte count so far (4 bytes, network order).
	/// </summary>
	public class DccReader : FileTransfer
	{
		readonly string nick;
		readonly IPEndPoint remote;
		readonly long length;
		string filename;
		Stream target;
		TcpClient peer;
		long complete;
		/// <summary>
		/// Volatile because the receive thread writes it while other threads read Status.
		/// </summary>
		volatile TransferStatus status = TransferStatus.Queued;

		public DccReader(string nick, string filename, IPEndPoint remote, long length)
		{
			this.nick = nick;
			this.filename = filename;
			this.remote = remote;
			this.length = length;
		}

		public override string Nickname { get { return nick; } }
		public override string Name { get { return Path.GetFileName(filename); } }
		public override string Filename { get { return filename; } set { filename = value; } }
		public override long Complete { get { return complete; } }
		public override long Length { get { return length; } }
		public override EndPoint EndPoint { get { return remote; } }
		public override TransferMode Mode { get { return TransferMode.Receive; } }
		public override TransferStatus Status { get { return status; } }

		public override void Start(Stream stream)
		{
			// With no stream given, File.Create creates the file at filename, or overwrites it if
			// it exists.
			target = stream ?? File.Create(filename);
			var thread = new Thread(Receive);
			thread.IsBackground = true;
			thread.Name = "DccReader " + nick;
			thread.Start();
		}

		public override void Resume(Stream stream, long pos)
		{
			throw new NotSupportedException("A DCC receive cannot be resumed");
		}

		public override void Pause()
		{
			throw new NotSupportedException("A DCC receive cannot be paused");
		}

		public override void Close()
		{
			if (peer != null)
				peer.Close();
			if (target != null)
				target.Close();
		}

		public override void Dispose()
		{
			Close();
		}

		void Receive()
		{
			try
			{
				SetStatus(TransferStatus.Connecting);
				peer = new TcpClient(remote.AddressFamily);
				peer.Connect(remote);
				SetStatus(TransferStatus.Transferring);
				NetworkStream net = peer.GetStream();
				var buf = new byte[8192];
				int n;
				// Stops once length bytes are in, even if the peer sends more. It stops earlier
				// when Read returns 0 because the peer closed.
				while (complete < length && (n = net.Read(buf, 0, buf.Length)) > 0)
				{
					target.Write(buf, 0, n);
					complete += n;
					// The running total goes out as 4 big-endian bytes, so after 8192 bytes the
					// peer gets 00 00 20 00. Only the low 32 bits of the total are sent.
					net.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)complete)), 0, 4);
					OnDataReceived(EventArgs.Empty);
				}
				// Closed before the length check so a short file is still flushed. The Close in
				// finally closes it again.
				target.Close();
				// A peer that disconnects early ends up here and is reported as Failed by the
				// catch below.
				if (complete < length)
					throw new IOException(Name + ": " + complete + " of " + length + " bytes received");
				SetStatus(TransferStatus.Complete);
				OnTransferComplete(EventArgs.Empty);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
				SetStatus(TransferStatus.Failed);
				OnTransferError(new FileTransferErrorEventArgs());
			}
			finally
			{
				Close();
			}
		}

		void SetStatus(TransferStatus value)
		{
			status = value;
			OnStatusChanged(EventArgs.Empty);
		}
	}
}
