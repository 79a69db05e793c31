namespace LannoDor.Forms
{
	/// <summary>
	/// Base of the docked tool panels (server list, user list, contact list, monitors, console):
	/// a BaseWindow, so the panels get its LoadLanguage, theme styling and hide-on-close.
	/// </summary>
	public class DockPanel : BaseWindow
	{
	}
}
