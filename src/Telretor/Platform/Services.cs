/*
 * Wraps Unity's Social API for sign-in, leaderboards and achievements. Each public call first goes
 * through Connect. Connect either reports the current sign-in state or starts Authenticate, and
 * the real work runs only if the callback reports true. Report calls connect automatically, so
 * sign-in is attempted once per session. The show calls connect manually and try again every time.
 * The static connections flag is shared by all calls and is set on the first attempt.
 */
using UnityEngine;

namespace Telretor.Platform{
	public class Services
	{
		private static bool connections = false;

        
		public static void ShowLeaderboard(int index)
		{
			Connect(false, delegate(bool state)
			{
				if(state)
				{
				}
			});
		}

		public static void ShowLeaderboards()
		{
			Connect(false, delegate(bool state)
			{
				if(state)
				{
					Social.ShowLeaderboardUI();
				}
			});
		}

		/*
		 * 排行榜只会保存最好成绩
		 */
		public static void UpdateLeaderboard(int index, long value, System.Action<bool> action = null)	// 不检查默认index=0
		{
			// This is an automatic connect. If the user is not signed in after the first attempt,
			// the score is not sent and action is never invoked.
			Connect(true, delegate(bool state)
			{
				if(state)
				{
					// The index is turned into a leaderboard id by
					// Settings.GetServicesLeaderboardID. The callback receives the result of
					// ReportScore.
					Social.ReportScore(value, Telretor.Settings.GetServicesLeaderboardID(index), delegate(bool val)
					{
						if(action != null)
						{
							action(val);
						}
					});
				}
			});
		}

		public static void ClearLeaderboards()
		{
			Connect(false, delegate(bool state)
			{
				if(state)
				{
				}
			});
		}

		public static void ShowAchievements()
		{
			Connect(false, delegate(bool state)
			{
				if(state)
				{
					Social.ShowAchievementsUI();
				}
			});
		}

		public static void UpdateAchievement(string id, double value, System.Action<bool> action = null)
		{
			// This is an automatic connect like UpdateLeaderboard, so progress is not reported and
			// action is not called while signed out.
			Connect(true, delegate(bool state)
			{
				if(state)
				{
					Social.ReportProgress(id,value, delegate(bool success)
					{
						if(action != null)
						{
							action(success);
						}
					});
				}
			});
		}

		public static void ClearAchievements()
		{
			Connect(false, delegate(bool state)
			{
				if(state)
				{
				}
			});
		}

		/// <summary>
		/// Automatic calls try to sign in only once per session and after that report whether the
		/// user is signed in; manual calls always try again.
		/// </summary>
		public static void Connect(bool automatic, System.Action<bool> action = null)
		{
			if(!automatic || !connections)
			{
				// The flag is set before Authenticate returns, so a failed or cancelled sign-in
				// still uses up the one automatic attempt.
				connections = true;

				// An already signed-in user gets true straight away, without another Authenticate
				// call.
				if(State())
				{
					if(action != null)
					{
						action(true);
					}
				}
				else
				{
					Social.localUser.Authenticate(delegate(bool state)
					{
						if(action != null)
						{
							action(state);
						}
					});
				}
			}
			else
			{
				if(action != null)
				{
					// Later automatic calls only report Social.localUser.authenticated and never
					// prompt for sign-in.
					action(State());
				}
			}
		}

		public static void Disconnect()
		{

		}

		public static bool State()
		{
			return Social.localUser.authenticated;
		}
	}
}
