/*
 * Makes a button that, when clicked, runs the base click handling and then asks
 * Media.OpenApplication to open the application given by its id and bundle fields.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Platform;

namespace Telretor.Application.Entities
{
	public class Application : Telretor.Entities.Button
	{
		[Header("Application settings")]
		public string bundle;
		public string id;

		protected override void OnPointerClick()
		{
			base.OnPointerClick();

			Media.OpenApplication(id, bundle);
		}
	}
}
