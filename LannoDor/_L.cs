using Welsabex.Common.Localization;

namespace LannoDor
{
	/// <summary>
	/// Translated text of the current language; %1, %2, ... are replaced by the arguments.
	/// </summary>
	public static class _L
	{
		public static string Get(string key, params object[] args)
		{
			return Language.Instance.GetString(key, args);
		}
	}
}
