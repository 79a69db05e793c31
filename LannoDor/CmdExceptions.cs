using System;

namespace LannoDor
{
	/// <summary>
	/// A command that ran but failed; the window prints the message.
	/// </summary>
	public class CmdErrorException : Exception
	{
		public CmdErrorException(string message)
			: base(message)
		{
		}
	}

	public class CmdNotFoundException : Exception
	{
		public CmdNotFoundException(string name)
			: base(_L.Get("Unknown command: %1", name))
		{
		}
	}
}
