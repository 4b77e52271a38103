/*
 * Adds an icon node reference to the base button. Its enable and disable hooks only pass through
 * to the base button.
 */
using UnityEngine;

namespace Telretor.Application.UI
{
	public class Button : Telretor.Entities.Button
	{
		[Header("Button references")]
		public Node icon;

		protected override void OnEnable()
		{
			base.OnEnable();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}
	}
}
