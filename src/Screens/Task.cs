/*
 * Runs a screen whose show, hide, menu, game, revive and finish hooks add nothing beyond the base
 * Screen. Its own behaviour is the reward animation: AddCoinAni starts the animator, waits 1.5,
 * then plays the coin sound, adds and saves the coins, and stops the animator.
 */
using UnityEngine;
using Telretor.Application.UI;

namespace Telretor.Application.Screens
{
	public partial class Task : Telretor.Application.Screens.Screen
	{

        [Space]
        public Texts texts;

        [Header("奖励动画")]
		public Animator ani;
        public AudioSource coinSound;

		public override void OnShow()
		{
			base.OnShow();
		}

		public override void OnHide()
		{
			base.OnHide();
		}

		public virtual void OnMenu()
		{
		}

		public virtual void OnGame()
		{
		}

		public virtual void OnRevive()
		{
		}

		public virtual void OnFinish()
		{
		}

		public void AddCoinAni(int num)
		{
            ani.SetBool("aniPlay", true);
			// The coins are credited only when the 1.5 delay ends, not when the call is made. If
			// the sequence never finishes, the coins are never added.
			this.Sequence
			(
				this.Delay(1.5),
				this.Finish(() =>
				{
                    Sound.Play(this, this.coinSound);
					controller.counter.OnCoin(num);
                    controller.counter.Save();

                    // Resetting aniPlay to false lets a later call start the animation again.
                    ani.SetBool("aniPlay", false);
				})
			);


        }
	}
}
