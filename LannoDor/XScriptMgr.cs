/*
 * Registers string helper functions with one shared XScript engine, so scripts can call them by
 * name. A single static instance is created eagerly. Its private constructor exports each helper
 * under a script name while holding the engine's SyncRoot. Callers reach the engine through the
 * XScript or XScriptInstance properties. Each exported helper takes and returns strings and parses
 * any numbers or characters itself.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Welsabex.Forms;
using Welsabex.Scripting;
using Welsabex.Plugins;


namespace LannoDor
{
    public class XScriptMgr
    {
        #region Singleton

        /// <summary>
        /// Set by a static initializer, so the exports are registered before XScriptInstance can
        /// return the engine.
        /// </summary>
        public static XScriptMgr Instance = new XScriptMgr();
		private XScript m_xScript = new XScript();
		
		public XScript XScript {
			get { return m_xScript; }
		}

		private XScriptMgr()
		{
			// Code that locks the same SyncRoot cannot interleave with this batch of exports.
			lock(m_xScript.SyncRoot) {
				m_xScript.Export("if", null, new _IfDelegate(_If));
				m_xScript.Export("now", null, new _NowDelegate(_Now));
				m_xScript.Export("time", null, new _TimeDelegate(_Time));
				m_xScript.Export("padl", null, new _StrPadLeftDelegate(_StrPadLeft));
				m_xScript.Export("padr", null, new _StrPadRightDelegate(_StrPadRight));
				m_xScript.Export("substr", null, new _SubStrDelegate(_SubStr));
				m_xScript.Export("escape", null, new _EscapeDelegate(_Escape));
                m_xScript.Export("encrypt", null, new _EncryptDelegate(_Encrypt));
                m_xScript.Export("decrypt", null, new _DecryptDelegate(_Decrypt));
                m_xScript.Export("encrypt2", null, new _Encrypt2Delegate(_Encrypt2));
                m_xScript.Export("decrypt2", null, new _Decrypt2Delegate(_Decrypt2));
			}
		}

		public static XScript XScriptInstance {
			get { return Instance.XScript; }
		}
        #endregion
        #region Delegates

		/// <summary>
		/// Each signature fixes how many string arguments the matching script function receives.
		/// </summary>
		private delegate string _IfDelegate(string text, string ifTrue, string ifFalse);
		private delegate string _TimeDelegate();
        private delegate string _NowDelegate(string format);
		private delegate string _StrPadLeftDelegate(string text, string totalWidth, string paddingChar);
		private delegate string _StrPadRightDelegate(string text, string totalWidth, string paddingChar);
		private delegate string _SubStrDelegate(string text, string start, string length);
		private delegate string _EscapeDelegate(string text);
        private delegate string _EncryptDelegate(string text);
        private delegate string _DecryptDelegate(string text);
        private delegate string _Encrypt2Delegate(string text, string key);
        private delegate string _Decrypt2Delegate(string text, string key);
        #endregion

		/// <summary>
		/// A text that parses as "true" or "false" (any case) returns ifTrue or ifFalse. Any other
		/// non-empty text also returns ifTrue; null or empty returns ifFalse.
		/// </summary>
		private static string _If(string text, string ifTrue, string ifFalse)
		{
			bool value;
			if (bool.TryParse(text, out value))
				return value ? ifTrue : ifFalse;
			if (String.IsNullOrEmpty(text))
				return ifFalse;
			return ifTrue;
		}

		private static string _Time()
		{
            // The format comes from the profile's "TimeFormat" setting, which defaults to "HH:mm",
            // so 14:05 prints as "14:05". MainForm.Instance must be available when a script calls
            // this.
            return DateTime.Now.ToString(MainForm.Instance.Profile.GetString("TimeFormat", "HH:mm"));
		}

        private static string _Now(string format)
        {
            return DateTime.Now.ToString(format);
        }

		private static string _StrPadLeft(string text, string totalWidth, string paddingChar)
		{
			// For example, padl("7","3","0") returns "007". A width not above the text's length
			// returns the text unchanged. A padding string that is not exactly one character makes
			// char.Parse throw.
			return text.PadLeft(int.Parse(totalWidth), char.Parse(paddingChar));
		}

		private static string _StrPadRight(string text, string totalWidth, string paddingChar)
		{
			return text.PadRight(int.Parse(totalWidth), char.Parse(paddingChar));
		}

		private static string _SubStr(string text, string start, string length)
		{
			// For example, substr("abcdef","2","3") returns "cde". A start or length reaching past
			// the end throws.
			return text.Substring(int.Parse(start), int.Parse(length));
		}

		private static string _Escape(string text)
		{
			// Backslash-escapes regex metacharacters, so "a.b" becomes "a\.b".
			return System.Text.RegularExpressions.Regex.Escape(text);
		}

        private static string _Encrypt(string text)
        {
            return Util.Encrypt(text);
        }

        private static string _Decrypt(string text)
        {
            return Util.Decrypt(text);
        }

        /// <summary>
        /// Like _Encrypt, but passes the script-supplied key to Util.Encrypt.
        /// </summary>
        private static string _Encrypt2(string text, string key)
        {
            return Util.Encrypt(text, key);
        }

        private static string _Decrypt2(string text, string key)
        {
            return Util.Decrypt(text, key);
        }

    }
}
