namespace Telretor
{
	/// <summary>
	/// Service ids and the addresses the links open.
	/// </summary>
	public static class Settings
	{
		public const string facebook = "https://www.facebook.com/";
		public const string twitter = "https://twitter.com/";

		/// <summary>
		/// Store pages; {0} is the application's bundle (Android) or id (iOS).
		/// </summary>
		public const string storeAndroid = "https://play.google.com/store/apps/details?id={0}";
		public const string storeIOS = "https://apps.apple.com/app/id{0}";

		private static string[] leaderboards = { GPGSIds.leaderboard_best_score };

		public static string GetServicesLeaderboardID(int index)
		{
			return leaderboards[index];
		}
	}
}
