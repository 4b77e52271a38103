/*
 * Shows a countdown to the end of the promotion and closes the promotion screen when it runs out.
 * Each frame it recomputes the deadline and writes the hours, minutes and seconds left into the
 * text.
 */
using UnityEngine;
using Telretor;
using Telretor.Application.Entities;

namespace Telretor.Application.Misc
{
	public class DisplayPromotionCounter : Telretor.Application.Entities.Entity
	{
		[Header("DisplayPromotionCounter references")]
		public Telretor.Entities.Text text;

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public virtual int GetTime()
		{
			// The deadline is the promotion time stored under "promotion.time" plus
			// Times.Hours(24), read again from storage on every call.
			return Storage.GetInt("promotion.time") + Times.Hours(24);
		}

		protected override void Update()
		{
			base.Update();

			text.SetData(
				Times.Decorate(Times.HoursLeft(GetTime())),
				Times.Decorate(Times.MinutesLeft(GetTime())),
				Times.Decorate(Times.SecondsLeft(GetTime()))
			);

			// This check runs every frame, so OnClose is called on each frame in which the
			// deadline has been reached or passed.
			if(GetTime() - Times.Now() <= 0)
			{
				controller.screens.promotion.OnClose();
			}
		}
	}
}
