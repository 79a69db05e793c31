namespace LannoDor.Settings
{
	public class GroupOption
	{
		private string m_key;
		private string m_value;

		public string Key { get { return m_key; } }
		public string Value { get { return m_value; } }

		public GroupOption(string key, string value)
		{
			m_key = key;
			m_value = value;
		}
	}

	/// <summary>
	/// Option keys that the program reads from contacts and groups.
	/// </summary>
	public static class GroupOptions
	{
		public const string IsFriend = "IsFriend";
		public const string IgnoreChannels = "IgnoreChannels";
	}
}
