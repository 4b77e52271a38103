using UnityEngine;

namespace Telretor
{
	/// <summary>
	/// Background music, played only while music is enabled. The state is kept in Storage.
	/// </summary>
	public static class Music
	{
		public enum State
		{
			ENABLED,
			DISABLED
		}

		public static State state
		{
			get
			{
				return (State) Storage.GetInt("music.state");
			}
		}

		public static void ChangeState()
		{
			Storage.SetInt("music.state", (int) (state == State.ENABLED ? State.DISABLED : State.ENABLED));
			Storage.Save();
		}

		public static void Play(AudioSource source, double volume, double pitch)
		{
			if(state == State.ENABLED)
			{
				source.volume = (float) volume;
				source.pitch = (float) pitch;
				source.Play();
			}
		}

		public static void Stop(AudioSource source)
		{
			source.Stop();
		}
	}
}
