/*
 * Carries a single FileTransfer to event handlers; it is set once in the constructor and exposed
 * read-only.
 */
using System;

namespace LannoDor.Net
{
    public class FileTransferEventArgs : EventArgs
    {
        private FileTransfer _FileTransfer = null;

        public FileTransfer FileTransfer
        {
            get { return _FileTransfer; }
        }

        public FileTransferEventArgs(FileTransfer ft)
        {
            _FileTransfer = ft;
        }
    }
}
