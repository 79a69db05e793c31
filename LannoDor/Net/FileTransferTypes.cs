using System;

namespace LannoDor.Net
{
	public delegate void FileTransferErrorEvent(object sender, FileTransferErrorEventArgs e);
	public delegate void FileTransferCompleteEvent(object sender, EventArgs e);
	public delegate void FileTransferStatusChangedEvent(object sender, EventArgs e);
	public delegate void FileTransferDataSentEvent(object sender, EventArgs e);
	public delegate void FileTransferDataReceivedEvent(object sender, EventArgs e);

	/// <summary>
	/// FileTransfer.IsStarted counts every status after Preparing as started.
	/// </summary>
	public enum TransferStatus
	{
		/// <summary>
		/// Order matters: inserting a value before or after Preparing changes what IsStarted counts
		/// as started.
		/// </summary>
		None,
		Queued,
		Preparing,
		Connecting,
		Transferring,
		Paused,
		Complete,
		Failed
	}

	public enum TransferMode
	{
		Send,
		Receive
	}
}
