namespace LannoDor.Settings
{
	/// <summary>
	/// One entry of the "Slaps" list, written as "Name=Command"; $0 in the command stands for the
	/// nickname.
	/// </summary>
	public class Slap
	{
		private string m_name;
		private string m_command;

		public string Name { get { return m_name; } }
		public string Command { get { return m_command; } }

		public static bool TryParse(string s, out Slap slap)
		{
			slap = null;
			if (s == null)
				return false;
			int pos = s.IndexOf('=');
			if (pos < 0)
				return false;
			string name = s.Substring(0, pos).Trim();
			string command = s.Substring(pos + 1).Trim();
			if (name.Length == 0 || command.Length == 0)
				return false;
			slap = new Slap();
			slap.m_name = name;
			slap.m_command = command;
			return true;
		}
	}
}
