/*
 * Curvature drives a curvature effect: the entity's own x and y position is written into the
 * _Curvature_x and _Curvature_y properties of every loaded Material, or zero when inactive. OnMenu
 * places it once at a random point in the factor ranges. OnGame runs a sequence that drifts it to
 * new random points.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Application.Entities;

namespace Telretor.Application
{
	public class Curvature : Entity
	{
		[Header("Curvature settings")]
		public bool active;
		[Space]
		public float speed;
		public float factorMinX;
		public float factorMaxX;
		public float factorMinY;
		public float factorMaxY;
		public virtual void OnMenu()
		{
			// A random point inside [factorMinX, factorMaxX] × [factorMinY, factorMaxY] is pushed
			// straight to the materials.
			Node_Position.SetPosition(this, Math.Random(factorMinX, factorMaxX), Math.Random(factorMinY, factorMaxY), 0);

			UpdateCurvature();
		}
		public virtual void OnGame()
		{
			// Each pass starts a move to a fresh random point over speed seconds, then waits speed
			// seconds. The sequence ends with Tweener_Misc.Loops.
			Sequence(Tweener_Misc.Finish(this, () =>
			{
				Sequence(Tweener_Move.Move(this, speed, Math.Random(factorMinX, factorMaxX), Math.Random(factorMinY, factorMaxY), 0));
			}), Tweener_Delay.Delay(this, speed), Tweener_Misc.Loops(this));
		}
		public virtual void OnFinish()
		{
			StopTweens();
		}
		public virtual void OnRevive()
		{
			StopTweens();
		}
		public virtual void UpdateGame()
		{
			UpdateCurvature();
		}

		protected virtual void UpdateCurvature()
		{
			// FindObjectsOfTypeAll returns every loaded Material, including assets, so the values
			// reach all shaders that read them.
			foreach (Material material in Resources.FindObjectsOfTypeAll(typeof(Material)))
			{
				material.SetFloat("_Curvature_x", active ? Node_Position.GetPositionX(this) : 0);
				material.SetFloat("_Curvature_y", active ? Node_Position.GetPositionY(this) : 0);
			}
		}
	}
}
