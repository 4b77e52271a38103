/*
 * Element holding a shield node and a collision AudioSource, with create and destroy deferring to
 * the base.
 */
using UnityEngine;
using Telretor;

namespace Telretor.Application.Entities
{
	public class BallShield : Element
	{
		[Header("BallShield references")]
		public Node shield;

		public AudioSource collision;
		protected override void OnCreate()
		{
			base.OnCreate();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}
