/*
 * Label element that Ball creates, keeps below itself and fills with its race place through text.
 */
using UnityEngine;
using Telretor.Entities;
using DG.Tweening;

namespace Telretor.Application.Entities
{
	public class BallInfo : Element
	{
		[Header("BallInfo references")]
		public Text text;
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
