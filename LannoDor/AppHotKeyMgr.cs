/*
 * Sends key presses seen by the application's message loop to handlers registered for a key plus a
 * Shift/Control combination. CreateInstance builds the one instance, whose constructor installs a
 * message filter so WM_KEYDOWN and WM_KEYUP reach it before any control. Shift and Control
 * messages keep m_modifiers current, and any other key-down calls the handlers filed under the
 * current modifiers and that key. RegisterKey returns ids that UnregisterKey takes back, and
 * DestroyInstance removes the filter so a new instance can be created.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using Message = System.Windows.Forms.Message;

namespace LannoDor
{
	public class AppHotKeyMgr : IDisposable
	{
		private MessageFilter m_messageFilter;
		private static AppHotKeyMgr s_instance;

		private class EventList : List<KeyValuePair<int, EventHandler<AppHotKeyEventArgs>>> { }

		/// <summary>
		/// Handlers are filed by exact modifier set, then by key; a key may hold several handlers,
		/// each tagged with the id RegisterKey returned.
		/// </summary>
		private Dictionary<AppHotKeyModifiers, Dictionary<Keys, EventList>> m_keys
			= new Dictionary<AppHotKeyModifiers,Dictionary<Keys,EventList>>();

		/// <summary>
		/// Only Shift and Control are tracked, and only from the key messages the filter sees.
		/// </summary>
		private AppHotKeyModifiers m_modifiers = AppHotKeyModifiers.None;

		private AppHotKeyMgr()
		{
			m_messageFilter = new MessageFilter(this);
			Application.AddMessageFilter(m_messageFilter);
		}

		public static AppHotKeyMgr Instance { get { return s_instance; } }

		public static void CreateInstance()
		{
			if (s_instance != null)
			{
				throw new Exception("Instance already created");
			}
			s_instance = new AppHotKeyMgr();
		}

		public static void DestroyInstance()
		{
			if (s_instance != null)
			{
				s_instance.Dispose();
				s_instance = null;
			}
		}

		private int m_nextId = 1;
		/// <summary>
		/// Post-increments, so ids start at 1 and each call gets a new one; ids are never reused,
		/// even after UnregisterAllKeys.
		/// </summary>
		private int NextId { get { return m_nextId++; } }

		/// <summary>
		/// Registering the same handler twice yields two ids and two calls per press; handlers run
		/// in registration order.
		/// </summary>
		public int RegisterKey(Keys key, AppHotKeyModifiers modifiers, EventHandler<AppHotKeyEventArgs> eventHandler)
		{
			lock (m_keys)
			{
				int id;
				if (m_keys.ContainsKey(modifiers) == false)
				{
					m_keys[modifiers] = new Dictionary<Keys, EventList>();
				}

				id = NextId;

				if (m_keys[modifiers].ContainsKey(key) == false)
				{
					m_keys[modifiers][key] = new EventList();
				}

				m_keys[modifiers][key].Add(new KeyValuePair<int, EventHandler<AppHotKeyEventArgs>>(id, eventHandler));

				return id;
			}
		}

		public bool UnregisterKey(int id)
		{
			lock (m_keys)
			{
				foreach (KeyValuePair<AppHotKeyModifiers, Dictionary<Keys, EventList>> byModifiers in m_keys)
				{
					foreach (KeyValuePair<Keys, EventList> byKey in byModifiers.Value)
					{
						foreach (KeyValuePair<int, EventHandler<AppHotKeyEventArgs>> entry in byKey.Value)
						{
							if (entry.Key == id)
							{
								// Returning right after Remove keeps the foreach from advancing
								// over a list it changed, which would throw. Emptied inner lists
								// and maps stay in place.
								byKey.Value.Remove(entry);
								return true;
							}
						}
					}
				}

				return false;
			}
		}

		public void UnregisterAllKeys()
		{
			lock (m_keys)
			{
				m_keys.Clear();
			}
		}

		private bool OnKeyDown(ref Message m)
		{
			Keys key = (Keys)m.WParam;

			// ignore modifiers
			if (key == Keys.ShiftKey)
			{
				m_modifiers |= AppHotKeyModifiers.Shift;
			}
			else if (key == Keys.ControlKey)
			{
				m_modifiers |= AppHotKeyModifiers.Control;
			}
			else
			{
				lock (m_keys)
				{
					// A handler fires only for its exact modifier set: one registered with Control
					// does not fire for Control+Shift.
					if (m_keys.ContainsKey(m_modifiers) && m_keys[m_modifiers].ContainsKey(key))
					{
						EventList el = m_keys[m_modifiers][key];

						if (el.Count > 0)
						{
							// The message is swallowed only when every handler ran; if one throws,
							// the rest are skipped, the error is traced and the message goes on to
							// its control.
							try
							{
								// A copy is walked, so a handler may add or remove handlers for this key.
								foreach ( KeyValuePair<int, EventHandler<AppHotKeyEventArgs>> kvp in el.ToArray())
								{
									AppHotKeyEventArgs args = new AppHotKeyEventArgs(m_modifiers, key, kvp.Key);
									kvp.Value(this, args);
								}

								return true;
							}
							catch (Exception x)
							{
								Trace.WriteLine(x);
							}
						}
					}
				}
			}

			return false;
		}

		private bool OnKeyUp(ref Message m)
		{
			Keys key = (Keys)m.WParam;
			
			// ignore modifiers
			if (key == Keys.ShiftKey)
			{
				// The check keeps a key-up whose key-down was never seen, such as one pressed
				// while another window had focus, from subtracting a bit that is not set.
				if ((m_modifiers & AppHotKeyModifiers.Shift) == AppHotKeyModifiers.Shift)
				{
					m_modifiers -= AppHotKeyModifiers.Shift;
				}
			}
			else if (key == Keys.ControlKey)
			{
				if ((m_modifiers & AppHotKeyModifiers.Control) == AppHotKeyModifiers.Control)
				{
					m_modifiers -= AppHotKeyModifiers.Control;
				}
			}

			// Key-up messages always continue to their control.
			return false;
		}

		public void Dispose()
		{
			Application.RemoveMessageFilter(m_messageFilter);
			m_messageFilter = null;
		}

		private class MessageFilter : IMessageFilter
		{
			private const int WM_KEYDOWN = 0x100;
			private const int WM_KEYUP = 0x101;

			private AppHotKeyMgr m_keyMgr;

			public MessageFilter(AppHotKeyMgr keyMgr)
			{
				m_keyMgr = keyMgr;
			}

			public bool PreFilterMessage(ref Message m)
			{
				switch (m.Msg)
				{
					case WM_KEYDOWN: return m_keyMgr.OnKeyDown(ref m);
					case WM_KEYUP: return m_keyMgr.OnKeyUp(ref m);
				}

				return false;
			}
		}
	};
}
