using UnityEngine;

namespace Telretor
{
	/// <summary>
	/// Device vibration, allowed only while enabled. The state is kept in Storage.
	/// </summary>
	public static class Vibration
	{
		public enum State
		{
			ENABLE,
			DISABLE
		}

		public enum Style
		{
			SMALL,
			BIG
		}

		public static State state
		{
			get
			{
				return (State) Storage.GetInt("vibration.state");
			}
		}

		public static void ChangeState()
		{
			Storage.SetInt("vibration.state", (int) (state == State.ENABLE ? State.DISABLE : State.ENABLE));
			Storage.Save();
		}

		/// <summary>
		/// Vibrates the device while vibration is enabled.
		/// </summary>
		public static void Vibrate(Style style)
		{
			if (state == State.ENABLE)
			{
				Handheld.Vibrate();
			}
		}
	}
}
