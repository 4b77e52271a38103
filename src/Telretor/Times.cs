using System;

namespace Telretor
{
	/// <summary>
	/// Times in whole seconds since the Unix epoch, the unit kept in Storage.
	/// </summary>
	public static class Times
	{
		public static int Now()
		{
			return (int) DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public static int Hours(int hours)
		{
			return hours * 3600;
		}

		public static int Minutes(int minutes)
		{
			return minutes * 60;
		}

		/// <summary>
		/// True when at least the given hours have passed since the time stored under the key.
		/// </summary>
		public static bool HoursElapsedSince(string key, int hours)
		{
			return Now() - Storage.GetInt(key) >= Hours(hours);
		}

		/// <summary>
		/// Whole hours left until the deadline (a time from Now); zero once it has passed.
		/// </summary>
		public static int HoursLeft(int deadline)
		{
			return Left(deadline) / 3600;
		}

		/// <summary>
		/// Minutes (0-59) of the time left until the deadline.
		/// </summary>
		public static int MinutesLeft(int deadline)
		{
			return Left(deadline) % 3600 / 60;
		}

		/// <summary>
		/// Seconds (0-59) of the time left until the deadline.
		/// </summary>
		public static int SecondsLeft(int deadline)
		{
			return Left(deadline) % 60;
		}

		/// <summary>
		/// Pads to two digits, as in 05.
		/// </summary>
		public static string Decorate(int value)
		{
			return value.ToString("00");
		}

		private static int Left(int deadline)
		{
			int left = deadline - Now();

			return left > 0 ? left : 0;
		}
	}
}
