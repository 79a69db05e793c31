using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace LannoDor
{
	[Flags]
	public enum FlashOptions
	{
		Stop = 0,
		Caption = 1,
		Tray = 2,
		All = 3,
		Timer = 4,
		TimerNoFG = 12
	}

	public class Util : Welsabex.Common.Util
	{
		public static Random Random = new Random();

		static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static long GetUnixTimeStamp(DateTime time)
		{
			return (long)(time.ToUniversalTime() - s_epoch).TotalSeconds;
		}

		public static DateTime FromUnixTimeStamp(long stamp)
		{
			return s_epoch.AddSeconds(stamp).ToLocalTime();
		}

		#region Colors
		static readonly TypeConverter s_colorConverter = TypeDescriptor.GetConverter(typeof(Color));

		public static Color ParseColor(string text, Color def)
		{
			if (string.IsNullOrEmpty(text))
				return def;
			try
			{
				return (Color)s_colorConverter.ConvertFromInvariantString(text);
			}
			catch (Exception)
			{
				return def;
			}
		}

		public static string ColorToString(Color color)
		{
			return s_colorConverter.ConvertToInvariantString(color);
		}
		#endregion

		#region Encryption
		const string DefaultKey = "LannoDor";

		public static string Encrypt(string text)
		{
			return Encrypt(text, DefaultKey);
		}

		public static string Decrypt(string text)
		{
			return Decrypt(text, DefaultKey);
		}

		static SymmetricAlgorithm CreateCipher(string key)
		{
			Aes aes = Aes.Create();
			byte[] hash;
			using (SHA256 sha = SHA256.Create())
				hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
			aes.Key = hash;
			byte[] iv = new byte[16];
			Array.Copy(hash, 16, iv, 0, 16);
			aes.IV = iv;
			return aes;
		}

		/// <summary>
		/// AES with a key derived from the given text, stored as Base64 so it is XML safe.
		/// </summary>
		public static string Encrypt(string text, string key)
		{
			if (text == null)
				return null;
			using (SymmetricAlgorithm alg = CreateCipher(key))
			using (ICryptoTransform t = alg.CreateEncryptor())
			{
				byte[] data = Encoding.UTF8.GetBytes(text);
				return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
			}
		}

		public static string Decrypt(string text, string key)
		{
			if (string.IsNullOrEmpty(text))
				return text;
			using (SymmetricAlgorithm alg = CreateCipher(key))
			using (ICryptoTransform t = alg.CreateDecryptor())
			{
				byte[] data = Convert.FromBase64String(text);
				return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
			}
		}
		#endregion

		public static bool IsWritable(string fileName)
		{
			try
			{
				if (File.Exists(fileName))
					return (File.GetAttributes(fileName) & FileAttributes.ReadOnly) == 0;
				string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
				return Directory.Exists(dir);
			}
			catch (Exception)
			{
				return false;
			}
		}

		#region Nicknames
		const string NickSpecial = "[]\\`_^{|}";

		static bool IsNickChar(char c, bool first)
		{
			if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || NickSpecial.IndexOf(c) >= 0)
				return true;
			return !first && ((c >= '0' && c <= '9') || c == '-');
		}

		static string MakeValidNickname(string nick)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in nick.Trim())
			{
				if (IsNickChar(c, sb.Length == 0))
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Each text may hold several nicknames separated by spaces or commas; characters that an
		/// IRC nickname can't hold are dropped and empty results are skipped.
		/// </summary>
		public static IEnumerable<string> MakeValidNicknames(params string[] texts)
		{
			List<string> result = new List<string>();
			foreach (string text in texts)
			{
				if (text == null)
					continue;
				foreach (string part in text.Split(new char[] { ' ', ',', ';', '\t' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string nick = MakeValidNickname(part);
					if (nick.Length > 0 && !result.Contains(nick))
						result.Add(nick);
				}
			}
			return result;
		}

		public static IEnumerable<string> GetNicknameList(string userName)
		{
			List<string> result = new List<string>();
			string nick = MakeValidNickname(userName ?? "");
			if (nick.Length > 0)
			{
				result.Add(nick);
				result.Add(nick + "_");
				result.Add(nick + "__");
			}
			return result;
		}
		#endregion

		/// <summary>
		/// A submenu with one item per mask type (labelled by Hostmask.GetMask, the id in Tag),
		/// the selected one checked.
		/// </summary>
		public static ToolStripMenuItem CreateHostMaskMenu(string text, EventHandler onClick, int selectedId)
		{
			ToolStripMenuItem menu = new ToolStripMenuItem(text);
			for (int id = 0; id < 10; id++)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(Hostmask.GetMask(id), null, onClick);
				item.Tag = id;
				item.Checked = id == selectedId;
				menu.DropDownItems.Add(item);
			}
			return menu;
		}

		public static void SetUpDownValue(NumericUpDown upDown, int value, int min, int max)
		{
			upDown.Minimum = min;
			upDown.Maximum = max;
			upDown.Value = Math.Max(min, Math.Min(max, value));
		}

		static readonly string[] s_sizeUnits = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };

		public static string FormatSize(object size)
		{
			return FormatSize(Convert.ToDouble(size));
		}

		public static string FormatSize(long size)
		{
			return FormatSize((double)size);
		}

		public static string FormatSize(ulong size)
		{
			return FormatSize((double)size);
		}

		static string FormatSize(double size)
		{
			int unit = 0;
			while (Math.Abs(size) >= 1024 && unit < s_sizeUnits.Length - 1)
			{
				size /= 1024;
				unit++;
			}
			return (unit == 0 ? size.ToString("0") : size.ToString("0.##")) + " " + s_sizeUnits[unit];
		}

		#region Window flashing
		[StructLayout(LayoutKind.Sequential)]
		struct FLASHWINFO
		{
			public uint cbSize;
			public IntPtr hwnd;
			public uint dwFlags;
			public uint uCount;
			public uint dwTimeout;
		}

		[DllImport("user32.dll")]
		static extern bool FlashWindow(IntPtr hWnd, bool invert);

		[DllImport("user32.dll")]
		static extern bool FlashWindowEx(ref FLASHWINFO info);

		public static void FlashWindow(Form form, bool invert)
		{
			FlashWindow(form.Handle, invert);
		}

		public static void FlashWindowEx(Form form, int count, int timeout, FlashOptions flags)
		{
			FLASHWINFO info = new FLASHWINFO();
			info.cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO));
			info.hwnd = form.Handle;
			info.dwFlags = (uint)flags;
			info.uCount = (uint)count;
			info.dwTimeout = (uint)timeout;
			// Where user32 (or its FlashWindowEx) is absent, as under Mono on Linux, nothing flashes.
			try
			{
				FlashWindowEx(ref info);
			}
			catch (TypeLoadException)
			{
			}
		}
		#endregion
	}
}
