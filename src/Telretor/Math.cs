namespace Telretor
{
	/// <summary>
	/// Random numbers and the System.Math members the game uses.
	/// </summary>
	public static class Math
	{
		private static System.Random random = new System.Random();

		/// <summary>
		/// From min to max, both included.
		/// </summary>
		public static int Random(int min, int max)
		{
			return random.Next(min, max + 1);
		}

		/// <summary>
		/// Uniform between min and max; the range may be inverted.
		/// </summary>
		public static float Random(double min, double max)
		{
			return (float) (min + (max - min) * random.NextDouble());
		}

		/// <summary>
		/// True with the given chance in percent.
		/// </summary>
		public static bool Probably(double percent)
		{
			return random.NextDouble() * 100 < percent;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static double Max(double a, double b)
		{
			return a > b ? a : b;
		}

		public static double Min(double a, double b)
		{
			return a < b ? a : b;
		}

		public static double Abs(double value)
		{
			return System.Math.Abs(value);
		}

		public static double Floor(double value)
		{
			return System.Math.Floor(value);
		}

		public static int RoundToInt(double value)
		{
			return (int) System.Math.Round(value);
		}

		/// <summary>
		/// Clamps the value to min..max.
		/// </summary>
		public static float Range(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static double Range(double value, double min, double max)
		{
			return value < min ? min : (value > max ? max : value);
		}
	}
}
