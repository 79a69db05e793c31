using System;

namespace LannoDor
{
	/// <summary>
	/// Modifiers of a key binding inside the program; the member names are the stored text.
	/// </summary>
	[Flags]
	public enum AppHotKeyModifiers
	{
		None = 0,
		Shift = 1,
		Control = 2,
		ControlShift = Control | Shift
	}

	/// <summary>
	/// Modifiers of a system-wide binding, with the values RegisterHotKey takes.
	/// </summary>
	[Flags]
	public enum HotKeyModifiers
	{
		None = 0,
		Alt = 1,
		Control = 2,
		Shift = 4,
		Win = 8
	}
}
