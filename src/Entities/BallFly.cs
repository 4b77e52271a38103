/*
 * Element that exposes a collision AudioSource; its create and destroy overrides only call the
 * base.
 */
using UnityEngine;
using DG.Tweening;

namespace Telretor.Application.Entities
{
	public class BallFly : Element
	{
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
