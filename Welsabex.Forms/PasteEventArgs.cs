using System.ComponentModel;
using System.Windows.Forms;

namespace Welsabex.Forms
{
	/// <summary>
	/// Cancel stops the paste; otherwise the clipboard text is pasted as usual.
	/// </summary>
	public class PasteEventArgs : CancelEventArgs
	{
		private IDataObject m_dataObject;

		public IDataObject DataObject { get { return m_dataObject; } }

		public PasteEventArgs(IDataObject dataObject) { m_dataObject = dataObject; }
	}
}
