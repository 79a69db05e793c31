/*
 * Carries the modifier keys, main key and numeric ID of an application hotkey to event handlers;
 * all three are fixed at construction and are read-only.
 */
using System;
using System.Windows.Forms;

namespace LannoDor
{
	public class AppHotKeyEventArgs : EventArgs
	{
		private AppHotKeyModifiers m_modifiers;
		private Keys m_key;
		private int m_id;

		public AppHotKeyModifiers Modifiers
		{
			get { return m_modifiers; }
		}

		public Keys Key
		{
			get { return m_key; }
		}

		public int ID
		{
			get { return m_id; }
		}

		public AppHotKeyEventArgs(AppHotKeyModifiers modifiers, Keys key, int id)
		{
			m_modifiers = modifiers;
			m_key = key;
			m_id = id;
		}
	}
}
