using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LannoDor.Net
{
	/// <summary>
	/// Sends a file over DCC: Start offers it to the nick with CTCP DCC SEND, listening and
	/// offering as Options > Connection > Connection says, and streams it to the first peer that
	/// connects.
	/// </summary>
	public class DccWriter : FileTransfer
	{
		readonly IrcClient irc;
		readonly string nick;
		string filename;
		Stream source;
		TcpListener listener;
		TcpClient peer;
		long length, complete, position;
		volatile TransferStatus status = TransferStatus.Queued;

		public DccWriter(IrcClient irc, string nick, string filename)
		{
			this.irc = irc;
			this.nick = nick;
			this.filename = filename;
			length = new FileInfo(filename).Length;
		}

		public override string Nickname { get { return nick; } }
		public override string Name { get { return Path.GetFileName(filename); } }
		public override string Filename { get { return filename; } set { filename = value; } }
		public override long Complete { get { return complete; } }
		public override long Length { get { return length; } }
		public override TransferMode Mode { get { return TransferMode.Send; } }
		public override TransferStatus Status { get { return status; } }

		public override EndPoint EndPoint
		{
			get
			{
				TcpListener l = listener;
				return l == null ? null : l.LocalEndpoint;
			}
		}

		public override void Start(Stream stream)
		{
			Resume(stream, 0);
		}

		/// <summary>Offers the file and sends it from pos on.</summary>
		public override void Resume(Stream stream, long pos)
		{
			source = stream ?? File.OpenRead(filename);
			position = pos;
			IrcClient.Session session = irc.Current;
			if (session == null)
				throw new InvalidOperationException("Not connected");
			listener = Helper.CreateTcpListener();
			SetStatus(TransferStatus.Connecting);
			string name = Name.IndexOf(' ') >= 0 ? "\"" + Name + "\"" : Name;
			irc.SendCtcpRequest(nick, "DCC SEND " + name + " " + Helper.IpToString(Helper.GetPublicIPAddress()) + " " + ((IPEndPoint)listener.LocalEndpoint).Port + " " + length);
			var thread = new Thread(Send);
			thread.IsBackground = true;
			thread.Name = "DccWriter " + nick;
			thread.Start();
		}

		public override void Pause()
		{
			throw new NotSupportedException("A DCC send cannot be paused");
		}

		public override void Close()
		{
			if (listener != null)
				listener.Stop();
			if (peer != null)
				peer.Close();
			if (source != null)
				source.Close();
		}

		public override void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Streams the file and reads the peer's 4-byte acknowledgements (bytes received, mod
		/// 2^32) as they come, so neither side blocks; done when the last one covers the file.
		/// </summary>
		void Send()
		{
			try
			{
				peer = listener.AcceptTcpClient();
				listener.Stop();
				SetStatus(TransferStatus.Transferring);
				NetworkStream net = peer.GetStream();
				if (position > 0)
					source.Seek(position, SeekOrigin.Begin);
				complete = position;
				var buf = new byte[8192];
				var ack = new byte[4];
				int n;
				while ((n = source.Read(buf, 0, buf.Length)) > 0)
				{
					net.Write(buf, 0, n);
					complete += n;
					OnDataSent(EventArgs.Empty);
					while (peer.Available >= 4)
						net.Read(ack, 0, 4);
				}
				while (net.Read(ack, 0, 4) == 4 && (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ack, 0)) != (uint)length)
				{
				}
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

	/// <summary>
	/// Holds the running transfers; Add starts one and keeps it until it completes or fails.
	/// </summary>
	public class FileTransferMgr
	{
		static readonly FileTransferMgr instance = new FileTransferMgr();
		readonly List<FileTransfer> transfers = new List<FileTransfer>();

		public static FileTransferMgr Instance { get { return instance; } }

		public void Add(FileTransfer ft)
		{
			lock (transfers)
				transfers.Add(ft);
			ft.TransferComplete += Ended;
			ft.TransferError += Ended;
			try
			{
				ft.Start();
			}
			catch
			{
				Ended(ft, EventArgs.Empty);
				throw;
			}
		}

		void Ended(object sender, EventArgs e)
		{
			lock (transfers)
				transfers.Remove((FileTransfer)sender);
		}
	}
}
