using System;
using DG.Tweening;
using UnityEngine;

namespace Telretor.Application.Entities {

    /// <summary>
    /// Coin, collected by touch or pulled to the player while flying.
    /// </summary>
    public class Coin : Element {

        public AudioSource collision;

        private bool inMagnet;
        private bool isDied;

        override protected void OnCreate() {
            base.OnCreate();

            this.inMagnet = false;
            this.isDied = false;
            
            this.Sequence(
                this.animation_rotate.RotateBy(this, (double)Math.Random(0.1f, 0.2f), 0, 180, 0),
                this.misc.Loops(this, LoopType.Incremental)
            );
        }

        override protected void Update() {
            base.Update();

            if (this.isDied) {
                return;
            }

            // While flying, a coin within 0.8 on Z is flung 20 units ahead and counted once.
            if (!this.inMagnet && this.controller.character.IsInFly() && Math.Abs(this.position.GetPositionZ(this) - this.position.GetPositionZ(this.controller.character)) <= 0.8D) {
                this.inMagnet = true;

                this.Sequence(
                    this.animation_move.Move(this, 0.1f, this.position.GetPositionX(this.controller.character), this.position.GetPositionY(this.controller.character), this.position.GetPositionZ(this.controller.character) + 20.0f),
                    this.flow.Finish(this, delegate {
                        // A coin destroyed while flying away is not counted a second time.
                        if (!this.isDied) {
                            this.controller.counter.OnCoin(1);
                            this.controller.counter.Save();

                            Sound.Play(this, this.collision);
                        }
                    })
                );
            }
        }

        override protected void OnDestroy() {
            base.OnDestroy();

            // Set after base teardown so later Update calls and the magnet callback stop.
            this.isDied = true;

            Node decoration = this.controller.elements.coin.destroyDecoration1.Create();

            this.position.SetPosition(decoration, this.position.GetPosition(this));
            this.rotation.SetRotation(decoration, -90, 0, 0);
            this.scale.SetScale(decoration, 0.0f);
            this.color.SetFade(decoration, 1.0f);

            // The burst scales up and fades over 0.5 s, then destroys itself.
            decoration.Spawn(
                decoration.Sequence(
                    decoration.animation_scale.Scale(decoration, 0.5f, 5.0f)
                ),
                decoration.Sequence(
                    decoration.animation_color.Fade(decoration, 0.5f, 0.0f),
                    decoration.flow.Finish(decoration, delegate {
                        decoration.Destroy();
                    })
                )
            );
        }

        override protected void OnTriggerEnterWithCharacter(Collider collider, Ball ball) {
            base.OnTriggerEnterWithCharacter(collider, ball);

            this.controller.counter.OnCoin(1);
            this.controller.counter.Save();

            Sound.Play(this, this.collision);

            // A trigger collider on the character only counts the coin; a solid one also removes
            // it.
            if (!collider.isTrigger) {
                this.Destroy();
            }
        }
    }
}
