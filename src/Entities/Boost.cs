/*
 * Boost pickup: when a ball or character enters its trigger through a non-trigger collider, the
 * ball draws a fresh random boost. The boost sound plays only if that ball has a Character
 * component.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
	public class Boost : Element
	{
		protected override void OnCreate()
		{
			base.OnCreate();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected override void OnTriggerEnterWithBall(Collider collider, Ball ball)
		{
			base.OnTriggerEnterWithBall(collider, ball);

			// A trigger collider entering does not grant boost; only a solid one does.
			if (collider.isTrigger == false)
			{
				ball.SetBoost();
				if (ball.GetComponent<Character>() != null)
				{
					Sound.Play(ball.audio.boost, 1, ball.audio.states.boost.Update(0.15));
				}
			}
		}
		/// <summary>
		/// Character entries follow the same steps as ball entries.
		/// </summary>
		protected override void OnTriggerEnterWithCharacter(Collider collider, Ball ball)
		{
			base.OnTriggerEnterWithCharacter(collider, ball);

			if (collider.isTrigger == false)
			{
				ball.SetBoost();
				if (ball.GetComponent<Character>() != null)
				{
					Sound.Play(ball.audio.boost, 1, ball.audio.states.boost.Update(0.15));
				}
			}
		}
	}
}
