namespace LannoDor
{
	/// <summary>
	/// Called with the arguments of the command it handles.
	/// </summary>
	public delegate void CmdProc(CmdArgs e);
}
