/*
 * Pickup that reacts when the character enters its trigger. It plays a sound and a burst, then
 * either launches the character or awards coins. It removes itself only when the touching collider
 * is not a trigger.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class MileSign : Element
    {
        public AudioSource collision;

        /// <summary>
        /// Both flags are cleared in OnCreate, so a re-created sign starts fresh. isDied is set
        /// once the sign is destroyed.
        /// </summary>
        private bool inMagnet = false;
        private bool isDied = false;

        protected override void OnCreate()
        {
            base.OnCreate();
            inMagnet = false;
            isDied = false;
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            isDied = true;
        }

        /// <summary>
        /// Player contact plays the sound and burst effect. Then Math.Probably(30) picks StartFly,
        /// otherwise AddCoinAni(5) runs.
        /// </summary>
        protected override void OnTriggerEnterWithCharacter(Collider collider, Ball ball)
        {
            base.OnTriggerEnterWithCharacter(collider, ball);
            Sound.Play(this, collision);
            controller.character.PlayBombPs();
            if (Math.Probably(30))
                controller.character.StartFly();
            else
                controller.AddCoinAni(5);
            // A trigger collider on the character leaves the sign in place, so its effects can
            // fire again on a later entry.
            if (!collider.isTrigger)
            {
                this.Destroy(true);
            }
        }
    }
}
