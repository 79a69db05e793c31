using System;

namespace LannoDor.Net
{
	#region FileTransferError (exception)
	/// <summary>
	/// The exception that is thrown when an error specific to 
	/// a DCC transfer occures.
	/// </summary>
	public class FileTransferErrorException : Exception
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="FileTransferErrorException"/> class with a specified 
		/// error message.
		/// </summary>
		/// <param name="message">A <see cref="string"/> that describes the error.</param>
		public FileTransferErrorException(string message) : base(message)
		{
		}
		#endregion // Constructors
	}
	#endregion // FileTransferError

	#region FileTransferFileExistsEventArgs
	/// <summary>
	/// Provides data for the <see cref="FileTransfer.FileExists"/> 
	/// event.
	/// </summary>
	public class FileTransferFileExistsEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="FileTransferFileExistsEventArgs"/> class.
		/// </summary>
		public FileTransferFileExistsEventArgs()
		{
		}
	}
	#endregion // FileTransferFileExistsEventArgs

	#region FileTransferErrorEventArgs
	/// <summary>
	/// Provides data for the <see cref="FileTransfer.TransferError"/> 
	/// event.
	/// </summary>
	public class FileTransferErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="FileTransferErrorEventArgs"/> class.
		/// </summary>
		public FileTransferErrorEventArgs()
		{
		}
	}
	#endregion // FileTransferErrorEventArgs

	#region FileTransfer (class)
	/// <summary>
	/// Represents a file transfer between two clients using the DCC protocol.
	/// </summary>
	public abstract class FileTransfer : IDisposable
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="FileTransfer"/> class.
		/// </summary>
		protected FileTransfer()
		{
		}
		#endregion // Constructors

		#region Event handlers
		#region TransferError
		/// <summary>
		/// Backing delegate for TransferError; it is null while nobody is subscribed.
		/// </summary>
		private FileTransferErrorEvent TransferErrorEvent;
		/// <remarks>
		/// Occurs when the component does not respond anymore or a general error occurs.
		/// Transfers that fail to connect or disconnect before completing will fire
		/// this event too.
		/// </remarks>
		public event FileTransferErrorEvent TransferError
		{
			// Synchronized locks on this instance for each accessor. Delegate.Combine builds a new
			// delegate instead of changing the old one, so without the lock two threads
			// subscribing at once could each overwrite the other's result and drop a handler.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				// Combining with a null field yields just the new handler, so the first subscriber
				// needs no special case.
				TransferErrorEvent = (FileTransferErrorEvent)System.Delegate.Combine(TransferErrorEvent, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				// Removing the last handler leaves the field null, which the raising methods below
				// test for. Removing a handler that was never added leaves the field unchanged.
				TransferErrorEvent = (FileTransferErrorEvent)System.Delegate.Remove(TransferErrorEvent, value);
			}
		}
		#endregion

		#region TransferComplete
		private FileTransferCompleteEvent TransferCompleteEvent;
		/// <remarks>
		/// Occurs when a file has sucessfully been downloaded or uploaded. This 
		/// event will not fire if the transfer closes while only half the 
		/// file has been downloaded.
		/// </remarks>
		public event FileTransferCompleteEvent TransferComplete
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				TransferCompleteEvent = (FileTransferCompleteEvent)System.Delegate.Combine(TransferCompleteEvent, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				TransferCompleteEvent = (FileTransferCompleteEvent)System.Delegate.Remove(TransferCompleteEvent, value);
			}
		}
		#endregion

		#region StatusChanged
		private FileTransferStatusChangedEvent StatusChangedEvent;
		/// <summary>
		/// Raised through OnStatusChanged. Subscribers can read Status, IsStarted and IsComplete to
		/// see the new state.
		/// </summary>
		public event FileTransferStatusChangedEvent StatusChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				StatusChangedEvent = (FileTransferStatusChangedEvent)System.Delegate.Combine(StatusChangedEvent, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				StatusChangedEvent = (FileTransferStatusChangedEvent)System.Delegate.Remove(StatusChangedEvent, value);
			}
		}
		#endregion

		#region DataSent
		private FileTransferDataSentEvent DataSentEvent;
		/// <remarks>
		/// Occurs when data is sent to the remote host.
		/// </remarks>
		public event FileTransferDataSentEvent DataSent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				DataSentEvent = (FileTransferDataSentEvent)System.Delegate.Combine(DataSentEvent, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				DataSentEvent = (FileTransferDataSentEvent)System.Delegate.Remove(DataSentEvent, value);
			}
		}
		#endregion

		#region DataReceived
		private FileTransferDataReceivedEvent DataReceivedEvent;
		/// <remarks>
		/// Occurs when data has been received from the remote host.
		/// </remarks>
		public event FileTransferDataReceivedEvent DataReceived
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				DataReceivedEvent = (FileTransferDataReceivedEvent)System.Delegate.Combine(DataReceivedEvent, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				DataReceivedEvent = (FileTransferDataReceivedEvent)System.Delegate.Remove(DataReceivedEvent, value);
			}
		}
		#endregion
		#endregion // Event handlers

		#region Event flaggers
		/// <summary>
		/// A null field means no subscribers, so nothing is raised. Handlers run synchronously on
		/// the calling thread, and an exception thrown by a handler propagates back to the caller
		/// of this method.
		/// </summary>
		protected void OnTransferError(FileTransferErrorEventArgs e)
		{
			if (TransferErrorEvent != null)
				TransferErrorEvent(this, e);
		}

		/// <summary>
		/// This takes plain EventArgs, so subclasses may pass EventArgs.Empty or any derived type.
		/// </summary>
		protected void OnTransferComplete(EventArgs e)
		{
			if (TransferCompleteEvent != null)
				TransferCompleteEvent(this, e);
		}

		protected void OnStatusChanged(EventArgs e)
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(this, e);
		}

		protected void OnDataSent(EventArgs e)
		{
			if (DataSentEvent != null)
				DataSentEvent(this, e);
		}

		protected void OnDataReceived(EventArgs e)
		{
			if (DataReceivedEvent != null)
				DataReceivedEvent(this, e);
		}
		#endregion // Event flaggers

		#region Properties
		/// <summary>
		/// Gets the nickname of the remote client. Will be an empty string if unknown.
		/// </summary>
		public abstract string Nickname { get; }

		/// <summary>
		/// Gets the name of the file as represented by the sender.
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// Gets or sets the filename of the file.
		/// </summary>
		public abstract string Filename { set; get; }

		/// <summary>
		/// Gets the current amount of bytes that were transfered.
		/// </summary>
		public abstract long Complete { get; }

		/// <summary>
		/// Gets the length of the file, in bytes.
		/// </summary>
		public abstract long Length { get; }

		/// <summary>
		/// Gets the local endpoint.
		/// </summary>
		public abstract System.Net.EndPoint EndPoint { get; }

		/// <summary>
		/// Gets a value indicating whether the file transfer has begun.
		/// </summary>
		/// <value>
		/// <c>true</c> if the file transfer has begun; otherwise <c>false</c>.
		/// </value>
		public bool IsStarted
		{
			get
			{
				// This depends on the declaration order of TransferStatus. Every status declared
				// after Preparing counts as started, so reordering or inserting enum members
				// changes this result.
				return (int)this.Status > (int)TransferStatus.Preparing;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the file transfer is complete.
		/// </summary>
		/// <value>
		/// <c>true</c> if the file transfer is complete; otherwise <c>false</c>.
		/// </value>
		public bool IsComplete
		{
			get
			{
				return this.Status == TransferStatus.Complete;
			}
		}

		/// <summary>
		/// Gets the operation mode of the file transfer.
		/// </summary>
		public abstract TransferMode Mode { get; }

		/// <summary>
		/// IsStarted and IsComplete are both derived from this value, so they change only when an
		/// implementation changes it.
		/// </summary>
		public abstract TransferStatus Status { get; }
		#endregion // Properties

		#region Public methods
		/// <summary>
		/// Starts the file transfer.
		/// </summary>
		public virtual void Start()
		{
			// A null stream leaves the choice of target to the implementation of Start(Stream).
			this.Start(null);
		}

		/// <summary>
		/// Starts a file transfer using the specified stream.
		/// </summary>
		/// <param name="stream">A <see cref="System.IO.Stream"/> that represents a (partially) downloaded file.</param>
		public abstract void Start(System.IO.Stream stream);

		/// <summary>
		/// Resumes an existing file transfer at position <paramref name="pos"/>.
		/// </summary>
		/// <param name="pos">The position at which to resume the file transfer.</param>
		public virtual void Resume(long pos)
		{
			// A null stream means the file named by Filename is opened in append mode, as
			// documented on the overload. pos gives the byte offset to resume from; for example,
			// 4096 would skip the first 4096 bytes.
			this.Resume(null, pos);
		}

		/// <summary>
		/// Resumes an existing file transfer using the specified stream.
		/// </summary>
		/// <param name="stream">A <see cref="System.IO.Stream"/> containing a (partially) downloaded file.
		///		If null the file mentioned in <see cref="FileTransfer.Filename"/> will be opened in append-mode.</param>
		/// <param name="pos">The position to start resuming from.</param>
		public abstract void Resume(System.IO.Stream stream, long pos);

		/// <summary>
		/// Pauses the file transfer.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="TransferStatus.Preparing"/> or <see cref="TransferStatus.Complete"/> are not valid during this method's execution.</exception>
		public abstract void Pause();

		/// <summary>
		/// Cancels the file transfer.
		/// </summary>
		public abstract void Close();

		/// <summary>
		/// Releases all resources used by this <see cref="LannoDor.Net.FileTransfer"/>.
		/// </summary>
		public abstract void Dispose();
		#endregion // Public methods
	}
	#endregion // FileTransfer
}
