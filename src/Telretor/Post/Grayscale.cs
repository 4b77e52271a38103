using UnityEngine;
using DG.Tweening;

namespace Telretor.Post
{
	/// <summary>
	/// Grayscale effect on a camera: 0 shows full colour, 1 full gray.
	/// </summary>
	public class Grayscale : MonoBehaviour
	{
		[Header("Grayscale settings")]
		public float amount;

		/// <summary>
		/// Moves the amount to the given value over the duration, replacing a running animation.
		/// </summary>
		public void Animate(double duration, double value)
		{
			DOTween.Kill(this);
			DOTween.To(delegate(float x) { amount = x; }, amount, (float) value, (float) duration).SetTarget(this);
		}
	}
}
