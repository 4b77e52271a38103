using System;
using UnityEngine;

namespace Telretor
{
	/// <summary>
	/// Pitch for a sound played in quick repeats: it rises by a step each time the sound comes
	/// again within a second, and starts from 1 after a longer pause.
	/// </summary>
	[Serializable]
	public struct AudioState
	{
		public float pitch;
		public float time;

		public float Update(double step)
		{
			if(pitch == 0 || Time.time - time > 1)
			{
				pitch = 1;
			}
			else
			{
				pitch += (float) step;
			}

			time = Time.time;

			return pitch;
		}
	}
}
