/*
 * Settings popup for toggling vibration, sound and music, opening social pages and showing the
 * leaderboard. When it opens, it brings all three toggle icons in line with the current global
 * states. Each toggle handler flips its global state and then redraws only its own icon. Icon
 * sprites and button references are assigned in the Inspector through the serializable structs at
 * the end.
 */
using System;
using UnityEngine;
using Telretor.Application.UI;

namespace Telretor.Application.Popups
{
	public class More : Popup
	{
        #region References (in Inspector)

        [Header("More references")]

        public Sprites sprites;
        public Buttons buttons;
        public Texts   texts;

        #endregion

        #region Constructors

        public More()
		{
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Runs the base show logic first, then refreshes every toggle icon so each opening
		/// reflects the current states.
		/// </summary>
		public override void OnShow()
		{
			base.OnShow();

			UpdateButtons();
		}

		public override void OnHide()
		{
			base.OnHide();
		}

		public override bool CustomShow()
		{
			return false;
		}

		public override bool CustomHide()
		{
			return false;
		}

		#endregion

		#region Input

		public virtual void OnClose()
		{
			this.Hide();
		}

		public virtual void OnFacebook()
		{
			Telretor.Platform.Media.OpenFacebook();
		}

		public virtual void OnTwitter()
		{
			Telretor.Platform.Media.OpenTwitter();
		}

		public virtual void OnServices()
		{
			AdsManager.Instance.ShowLeaderboard();
		}

		/// <summary>
		/// The state is flipped before the icon is redrawn; reversing the two calls would leave the
		/// icon showing the previous state.
		/// </summary>
		public virtual void OnVibration()
		{
			Vibration.ChangeState();
            UpdateVibration();
        }

		public virtual void OnSound()
		{
			Sound.ChangeState();
            UpdateSound();
        }

		public virtual void OnMusic()
		{
			Music.ChangeState();
            UpdateMusic();
        }

        #endregion

        #region Updaters

        protected virtual void UpdateButtons()
        {
            UpdateVibration();
            UpdateSound();
            UpdateMusic();
        }

        /// <summary>
        /// Picks the icon that matches the current state; a state outside the two listed cases
        /// leaves the icon as it was.
        /// </summary>
        protected virtual void UpdateVibration()
        {
            switch (Vibration.state)
            {
                case Vibration.State.ENABLE:  Node_Misc.ChangeSprite(buttons.vibration.icon, sprites.vibrationEnable);  break;
                case Vibration.State.DISABLE: Node_Misc.ChangeSprite(buttons.vibration.icon, sprites.vibrationDisable); break;
            }
        }

        protected virtual void UpdateSound()
        {
            switch (Sound.state)
            {
                case Sound.State.ENABLED:  Node_Misc.ChangeSprite(buttons.sound.icon, sprites.soundEnable);  break;
                case Sound.State.DISABLED: Node_Misc.ChangeSprite(buttons.sound.icon, sprites.soundDisable); break;
            }
        }

        protected virtual void UpdateMusic()
        {
            switch (Music.state)
            {
                case Music.State.ENABLED:  Node_Misc.ChangeSprite(buttons.music.icon, sprites.musicEnable);  break;
                case Music.State.DISABLED: Node_Misc.ChangeSprite(buttons.music.icon, sprites.musicDisable); break;
            }
        }

        #endregion

        #region Animations

        #endregion

        #region Structs

        /// <summary>
        /// One enabled/disabled sprite pair per toggle, wired in the Inspector; each Update method
        /// reads exactly one pair.
        /// </summary>
        [Serializable]
        public struct Sprites
        {
            public Sprite soundEnable;
            public Sprite soundDisable;
            public Sprite musicEnable;
            public Sprite musicDisable;
            public Sprite vibrationEnable;
            public Sprite vibrationDisable;
        }

        [Serializable]
        public struct Buttons
        {
            public Button vibration;
            public Button sound;
            public Button music;
        }

		#endregion
	}
}
