using System;
using System.Text.RegularExpressions;

namespace LannoDor.Forms
{
	public interface IBaseWindow
	{
		string Text { get; }
		void Close();
		void ShowDocument(WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel);
	}

	public interface IServerWindow : IBaseWindow
	{
	}

	/// <summary>
	/// A channel, query or DCC chat window of one server.
	/// </summary>
	public interface IServerChildWindow : IBaseWindow
	{
		string Id { get; }
		Type BaseType { get; }
		IServerWindow ServerWindow { get; }
	}

	/// <summary>
	/// Where a command writes its output.
	/// </summary>
	public interface IConsole
	{
		void WriteLine(string text);
		void WriteError(string text);
		void WriteNotice(string text);
	}

	public interface ISearchable
	{
		bool SearchFor(Regex regex);
	}
}
