/*
 * Trail node type that Ball creates, positions and clears; it adds nothing to Element.
 */
using UnityEngine;
using DG.Tweening;

namespace Telretor.Application.Entities
{
	public class BallTrail : Element
	{
	}
}
