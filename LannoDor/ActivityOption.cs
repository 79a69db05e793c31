using System;

namespace LannoDor
{
	/// <summary>
	/// Flags: the values combine. For example ChannelAndActive is 2 | 1 = 3.
	/// </summary>
	[Flags]
	public enum ActivityOption
	{
		Hide = 0,
		Active = 1,
		Channel = 2,
		Query = 4,
		Server = 8,
		ChannelAndQueries = Channel | Query,
		ChannelAndServer = Channel | Server,
		ChannelAndActive = Channel | Active,
		ServerAndActive = Server | Active
	}

	public enum ActivityType
	{
		None,
		Reset,
		Message,
		Action,
		Highlight
	}
}
