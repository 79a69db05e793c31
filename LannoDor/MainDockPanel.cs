using System;
using WeifenLuo.WinFormsUI.Docking;

namespace LannoDor
{
	/// <summary>
	/// The main window's dock panel. Its ActiveDocument, ActiveContent and ActiveContentChanged
	/// follow the document in front, found from the contents' visibility: the stock ones rely on
	/// Win32 focus tracking, which is off under Mono (ActiveContent stays null, ActiveDocument
	/// is not updated by a tab click).
	/// </summary>
	public class MainDockPanel : DockPanel
	{
		private IDockContent m_activeDocument;

		public new event EventHandler ActiveContentChanged;

		public new IDockContent ActiveDocument
		{
			get { return m_activeDocument; }
		}

		public new IDockContent ActiveContent
		{
			get { return m_activeDocument; }
		}

		/// <summary>
		/// Sets the document in front (also used for SystemMdi children, which are not docked).
		/// </summary>
		public void SetActiveDocument(IDockContent content)
		{
			if (content == m_activeDocument)
				return;
			m_activeDocument = content;
			if (ActiveContentChanged != null)
				ActiveContentChanged(this, EventArgs.Empty);
		}

		protected override void OnContentAdded(DockContentEventArgs e)
		{
			base.OnContentAdded(e);
			e.Content.DockHandler.Form.VisibleChanged += new EventHandler(Content_VisibleChanged);
		}

		protected override void OnContentRemoved(DockContentEventArgs e)
		{
			base.OnContentRemoved(e);
			e.Content.DockHandler.Form.VisibleChanged -= new EventHandler(Content_VisibleChanged);
			if (e.Content == m_activeDocument)
				SetActiveDocument(null);
		}

		/// <summary>
		/// A document tab brought to the front makes its content visible; a hidden or undocked
		/// active document is no longer active.
		/// </summary>
		private void Content_VisibleChanged(object sender, EventArgs e)
		{
			IDockContent content = (IDockContent)sender;
			if (content.DockHandler.Form.Visible && content.DockHandler.DockState == DockState.Document)
				SetActiveDocument(content);
			else if (content == m_activeDocument && (content.DockHandler.IsHidden || content.DockHandler.DockState != DockState.Document))
				SetActiveDocument(null);
		}
	}
}
