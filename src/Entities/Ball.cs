/*
 * A racing ball entity. FixedUpdate, only in the GAME state, removes the ball when it falls or
 * runs ahead of the camera, applies trampoline downforce, moves its trail and raises speed while
 * draining boost. Update sets its rotation and keeps the info label under it. Collision callbacks
 * toggle the plane and trampoline flags, which gate the trail, the Rigidbody constraints and the
 * downforce. On destroy close in front of the camera it spawns burst decorations and plays a
 * sound.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Telretor;

namespace Telretor.Application.Entities
{
	public class Ball : Element
	{
		/// <summary>
		/// Groups the ball's sound sources; Boost advances states.boost each time it plays the
		/// boost sound.
		/// </summary>
		[Serializable]
		public struct Audio
		{
			public AudioSource boost;
			public AudioSource collision;
			public AudioSource destroy;
			public States states;
		}
		[Serializable]
		public struct States
		{
			public AudioState boost;
		}

		[Header("Ball audio references")]
		public Audio audio;

		[Header("Ball settings")]
		public float minSpeed;
		/// <summary>
		/// UpdateSpeed adds increaseSpeed per second to speed and caps it at maxSpeed.
		/// </summary>
		public float maxSpeed;
		/// <summary>
		/// SetBoost draws boost uniformly from [minBoost, maxBoost]; decreaseBoost then drains it
		/// per second down to zero.
		/// </summary>
		public float minBoost;
		public float maxBoost;
		public float increaseSpeed;
		public float decreaseBoost;
		public float maxFlySpeed;
		public float decreaseFly;

		/// <summary>
		/// flySpeed is part of the total returned by GetSpeed.
		/// </summary>
		protected float flySpeed;
		protected float flyTime;

		protected BallTrail trail;
		protected BallInfo info;

		/// <summary>
		/// Race place, stored by UpdateInfo(int) and read back by GetRacePosition.
		/// </summary>
		protected int position;
		protected double speed;
		protected double boost;

		/// <summary>
		/// plane is true while touching the plane and adds ground splats on destroy. trampoline
		/// stays true from a trampoline hit until the next plane hit. collisionWithTrampoline holds
		/// only during contact.
		/// </summary>
		protected bool plane;
		protected bool trampoline;
		protected bool collisionWithTrampoline;

		protected override void OnCreate()
		{
			base.OnCreate();

			// Boost starts at zero, so GetSpeed begins without it.
			boost = 0;

			trampoline = false;
			collisionWithTrampoline = false;
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();

			DestroyTrail();
			DestroyInfo();

			// Effects run only when the ball lies ahead of the camera by less than 100 on z. With
			// the camera at z 0, a ball at z 50 qualifies; balls at z 150 or z -5 do not.
			if (transform.position.z > controller.cameras.main.transform.position.z)
			{
				if (transform.position.z < controller.cameras.main.transform.position.z + 100)
				{
					// A single random scale is drawn here and shared by all the ground splats
					// below.
					float scale = Math.Random(0.8f, 1.5f);

					{
						Node decoration = controller.elements.ball.destroyDecoration1.Create();

						Node_Position.SetPosition(decoration, Node_Position.GetPosition(this));
						Node_Rotation.SetRotation(decoration, 0, 0, 0);
						Node_Scale.SetScale(decoration, 0);
						Node_Color.SetFade(decoration, 1);

						// The flash grows to scale 2 over 0.3 s. In parallel it waits 0.1 s, fades
						// over 0.2 s and is destroyed, so the fade also ends at 0.3 s.
						decoration.Spawn
						(
							decoration.Sequence(Tweener_Scale.Scale(decoration, 0.3f, 2)),

							decoration.Sequence
							(
								Tweener_Delay.Delay(decoration, 0.1f),
								Tweener_Color.Fade(decoration, 0.2f, 0),
								Tweener_Misc.Finish(decoration, () =>
								{
									decoration.Destroy(true);
								})
							)
						);
					}

					// All 20 fragments share one duration. Each moves up to ±5 on x and y and
					// shrinks to zero in half that time before it is destroyed. For example, speed
					// 0.4 gives a 0.2 s shrink.
					float speed = Math.Random(0.2f, 0.6f);

					for (int i = 0; i < 20; i++)
					{
						Node decoration = controller.elements.ball.destroyDecoration2.Create();

						Node_Position.SetPosition(decoration, Node_Position.GetPosition(this));
						Node_Rotation.SetRotation(decoration, 0, 0, 0);
						Node_Scale.SetScale(decoration, Math.Random(0.5, 1));
						Node_Color.SetFade(decoration, 1);

						decoration.Spawn
						(
							decoration.Sequence
							(
								Tweener_Move.MoveBy(decoration, speed, 5 * Math.Random(-1, 1), 5 * Math.Random(-1, 1), 0).SetEase(Ease.OutSine)
							),

							decoration.Sequence
							(
								Tweener_Scale.Scale(decoration, speed / 2, 0),
								Tweener_Misc.Finish(decoration, () =>
								{
									decoration.Destroy(true);
								})
							)
						);
					}

					// A flat dark splat is laid at twice scale, at y 0.05 and rotated -90 on x.
					// Two rings of five follow and slide out on x and z; the second ring's reach
					// is divided by 1.5.
					if (plane)
					{
						{
							Node decoration = controller.elements.ball.destroyDecoration2.Create();

							Node_Color.SetColor(decoration, 0, 0, 0, 1);
							Node_Position.SetPosition(decoration, Node_Position.GetPositionX(this), 0.05f, Node_Position.GetPositionZ(this));
							Node_Rotation.SetRotation(decoration, -90, 0, 0);
							Node_Scale.SetScale(decoration, scale * 2);
						}

						for (int j = 0; j < 2; j++)
						{
							for (int i = 0; i < 5; i++)
							{
								Node decoration = controller.elements.ball.destroyDecoration2.Create();

								Node_Color.SetColor(decoration, 0, 0, 0, 1);
								Node_Position.SetPosition(decoration, Node_Position.GetPositionX(this), 0.05f, Node_Position.GetPositionZ(this));
								Node_Rotation.SetRotation(decoration, -90, 0, 0);
								Node_Scale.SetScale(decoration, scale);

								decoration.Spawn
								(
									decoration.Sequence
									(
										Tweener_Move.MoveBy(decoration, Math.Random(0.25f, 0.5f), Math.Random(-1, 1) * scale / (j == 0 ? 1 : 1.5f), 0, Math.Random(-1, 1) * scale / (j == 0 ? 1 : 1.5f)).SetEase(Ease.OutSine)
									)
								);
							}
						}
					}

					Sound.Play(this, audio.destroy);
				}
			}
		}
		protected override void OnBecameInvisible()
		{
			
		}
		protected override void OnBecameVisible()
		{
			
		}
		/// <summary>
		/// Trail is nulled first because CreateTrail only builds one when none exists.
		/// </summary>
		public override void OnActive()
		{
			base.OnActive();

			trail = null;

			CreateInfo();

			CreateTrail();
		}
		protected override void OnCollisionEnterWithBall(Collision collision, Ball ball)
		{
			base.OnCollisionEnterWithBall(collision, ball);

			// delta points from this ball to the other ball.
			Vector3 delta = new Vector3(Node_Position.GetPositionX(ball) - Node_Position.GetPositionX(this), Node_Position.GetPositionY(ball) - Node_Position.GetPositionY(this), Node_Position.GetPositionZ(ball) - Node_Position.GetPositionZ(this));

			// Only the faster ball pushes. The other gets the normalized delta with x scaled by
			// 10, y dropped and z by 60: delta (1,0,1) gives (7.07, 0, 42.4).
			if (GetSpeed() > ball.GetSpeed())
			{
				Node_Physics.SetVelocity(ball, delta.normalized.x * 10, delta.normalized.y * 0, delta.normalized.z * 60);
			}
		}
		protected override void OnCollisionEnterWithShape(Collision collision, Shape shape)
		{
			base.OnCollisionEnterWithShape(collision, shape);

			// The ball dies only if its centre is at or above the shape's centre; lower hits leave
			// it intact.
			if (transform.position.y >= shape.transform.position.y)
			{
				Destroy(true);
			}
		}
		protected override void OnCollisionEnterWithTrampoline(Collision collision, Trampoline trampoline)
		{
			base.OnCollisionEnterWithTrampoline(collision, trampoline);

			this.trampoline = true;

			collisionWithTrampoline = true;

			// On the trampoline, x position and all rotations are frozen. DestroyTrail only drops
			// the reference, so the next plane contact creates a fresh trail.
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

			DestroyTrail();
		}
		protected override void OnCollisionEnterWithPlane(Collision collision)
		{
			base.OnCollisionEnterWithPlane(collision);

			// Plane contact ends trampoline mode, which stops the downforce in UpdateVelocity.
			plane = true;
			trampoline = false;

			CreateTrail();
		}
		protected override void OnCollisionExitWithBall(Collision collision, Ball ball)
		{
			base.OnCollisionExitWithBall(collision, ball);
		}
		protected override void OnCollisionExitWithShape(Collision collision, Shape shape)
		{
			base.OnCollisionExitWithShape(collision, shape);
		}
		protected override void OnCollisionExitWithTrampoline(Collision collision, Trampoline trampoline)
		{
			base.OnCollisionExitWithTrampoline(collision, trampoline);

			collisionWithTrampoline = false;

			// Leaving the trampoline unfreezes x and keeps the rotation locks.
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
		protected override void OnCollisionExitWithPlane(Collision collision)
		{
			base.OnCollisionExitWithPlane(collision);

			plane = false;
		}
		protected virtual void CreateTrail()
		{
			if (trail == null)
			{
				// The trail is placed at ground level under the ball, then cleared so it starts
				// from there.
				trail = (controller.elements.ball.trail.Create() as BallTrail);

				Node_Position.SetPosition(trail, transform.position.x, 0, transform.position.z);

				ClearTrail();
			}
		}
		protected virtual void DestroyTrail()
		{
			trail = null;
		}
		protected virtual void ClearTrail()
		{
			if (trail != null)
			{
				Node_Trail.ClearTrail(trail);
			}
		}
		protected virtual void CreateInfo()
		{
			info = controller.elements.ball.info.Create() as BallInfo;

			UpdateInfo();
		}
		protected virtual void DestroyInfo()
		{
			if (info != null)
			{
				info.Destroy(true);
			}
		}

		public virtual double GetSpeed()
		{
			// Total speed, e.g. 5 + 2 + 0 = 7, drives rotation, trampoline downforce and the
			// ball-versus-ball push.
			return speed + boost + flySpeed;
		}
		public virtual double GetBoost()
		{
			return boost;
		}		
		public virtual double GetFlySpeed()
		{
			return flySpeed;
		}
		public virtual void SetBoost()
		{
			// Replaces any remaining boost rather than adding to it.
			boost = Math.Random(minBoost, maxBoost);
		}
		public virtual int GetRacePosition()
		{
			return position;
		}

		protected virtual void CheckPosition()
		{
			// Removes balls that fell below y -10 or passed the generator distance ahead of the
			// main camera.
			if (Node_Position.GetPositionY(this) < -10)
			{
				Destroy(true);
			}
			else if (transform.position.z > controller.cameras.main.transform.position.z + controller.generator.distance)
			{
				Destroy(true);
			}
		}

		public virtual void UpdateInfo(int place)
		{
			position = place;
			if (this.info != null)
			{
				// The label is built from place plus controller.environment.PositionIndex(place).
				this.info.text.SetData(place + controller.environment.PositionIndex(place));
			}
		}

		protected virtual void UpdateRotation()
		{
			// Pitch is GetSpeed × 300 and roll is x × -30. At speed 1 and x 0.5 that gives (300,
			// 0, -15).
			Node_Rotation.SetRotation(this, GetSpeed() * 300, 0, Node_Position.GetPositionX(this) * -30);
		}
		protected virtual void UpdateVelocity()
		{
			if (trampoline)
			{
				// Downforce applies only in trampoline mode while rising: -GetSpeed × 10 on y, so
				// speed 7 gives -70.
				if (Node_Physics.GetVelocity(this).y > 0)
				{
					Node_Physics.SetForce(this, 0, -GetSpeed() * 10, 0);
				}
			}
		}
		protected virtual void UpdateTrail()
		{
			if (trail != null)
			{
				// The trail follows at y 0.05, 0.75 ahead on z.
				Node_Position.SetPosition(trail, Node_Position.GetPositionX(this), 0.05f, Node_Position.GetPositionZ(this) + 0.75);
			}
		}
		protected virtual void UpdateInfo()
		{
			if (info != null)
			{
				// The label sits half a unit below the ball's centre.
				Node_Position.SetPosition(info, Node_Position.GetPositionX(this), Node_Position.GetPositionY(this) - 0.5f, Node_Position.GetPositionZ(this));
			}
		}
		protected virtual void UpdateFly()
		{

		}
		protected virtual void UpdateMove()
		{

		}
		protected virtual void UpdateSpeed()
		{
			// Linear decay clamped at zero. With decreaseBoost 2 and deltaTime 0.02, boost goes
			// from 1 to 0.96.
			boost = Math.Max(0, boost - decreaseBoost * Time.deltaTime);

			speed = Math.Min(speed + increaseSpeed * Time.deltaTime, maxSpeed);
		}
		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			// Only the GAME state runs these steps; culling comes first.
			switch (controller.state)
			{
				case Controller.State.GAME:
					{
						CheckPosition();
						UpdateVelocity();
						UpdateTrail();
						UpdateMove();
						UpdateSpeed();
						break;
					}
			}
		}
		protected override void Update()
		{
			base.Update();

			UpdateRotation();
			UpdateFly();
			UpdateInfo();
		}

		public float GetFlyTime()
		{
			return flyTime;
		}
	}
}
