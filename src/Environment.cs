/*
 * Drives state changes and the color palette. Each On method switches screens and tells the
 * counter, level data, generator, curvature and race about the new state. Each Update method
 * forwards the call to the subsystems used in that state. The hue is this node's own z position:
 * OnMenu sets it at random and OnColorAnimationStart keeps tweening it until StopTweens.
 * Generators and elements read GetColor and its parts to tint meshes, fog and background. Update
 * pulls the camera forward after the character.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Post;

namespace Telretor.Application
{
    public class Environment : Entities.Entity
    {
        [Header("Environment audio references")]
        public Audio audio;

        [Header("Environment references")]
        public Node parent;

        [Header("Environment settings")]
        public float saturation;
        /// <summary>
        /// Saturation and brightness shared by all palette colors. The Plane generator offsets
        /// value for stripes, fog and background.
        /// </summary>
        public float value;

        private bool reset;

        [System.Serializable]
        public struct Audio
        {
            public AudioSource music;
        }

        public virtual void OnMenu()
        {
            reset = true;

            // Puts the camera back in its menu pose: fixed field of view, height and a slight
            // downward tilt, with its parent rig at the origin.
            controller.cameras.main.GetComponent<Camera>().fieldOfView = 60;

            Node_Position.SetPosition(controller.cameras.main, 0, 2.2f, 0);
            Node_Rotation.SetRotation(controller.cameras.main, -2f, 0, 0);

            Node_Position.SetPosition(controller.cameras.main.transform.parent.GetComponent<Node>(), 0, 0, 0);

            Node_Position.SetPosition(parent, Node_Position.GetPositionX(parent), Node_Position.GetPositionY(parent), 0);

            controller.screens.menu.Show();
            controller.screens.game.Show();
            controller.screens.task.Show();

            controller.screens.game.OnMenu();
            controller.counter.OnMenu();
            controller.levelData.OnMenu();
            controller.generator.OnMenu();
            controller.curvature.OnMenu();
            controller.race.OnMenu();

            controller.character.CreateCharacterTrail();

            controller.cameras.main.GetComponent<Grayscale>().Animate(0, 0);

            // Stops the hue tween before a new random hue in 0.1 to 0.9 is set, so the running
            // tween cannot overwrite it.
            StopTweens();
            Node_Position.SetPosition(this, 0, 0, Math.Random(0.1, 0.9));
        }

        public virtual void OnPromotion()
        {
            controller.screens.promotion.Show();
        }

        public virtual void OnGame()
        {
            global::AdsManager.Instance.ShowBanner();
            // Level data, counter, curvature and race switch to game only after the menu has
            // finished hiding, but the hue loop and music start at once.
            controller.screens.menu.Hide(() => 
            {
                controller.screens.game.Show();
                controller.screens.game.OnGame();
                controller.screens.task.Show();

                controller.levelData.OnGame();
                controller.counter.OnGame();
                controller.curvature.OnGame();
                controller.race.OnGame();
            });
            reset = false;
            OnColorAnimationStart();
            Music.Play(audio.music, 0.5f, 1f);
        }

        public virtual void OnFinish()
        {
            // Subsystems are told first. The finish and task screens appear only after the game
            // screen has hidden, and stopping the tweens freezes the hue.
            controller.counter.OnFinish();
            controller.curvature.OnFinish();
            controller.race.OnFinish();
            controller.screens.game.Hide(() => {
                controller.screens.finish.Show();
                controller.screens.task.Show();
            });
            StopTweens();
        }

        public virtual void OnRevive()
        {
            StopTweens();
            global::AdsManager.Instance.ShowBanner();
            controller.screens.game.Hide(() => {
                controller.screens.revive.Show();
            });
            controller.curvature.OnRevive();
            controller.race.OnRevive();
        }

        public virtual void OnStore()
        {
            controller.screens.task.Show();
            controller.screens.store.Show();
            controller.counter.OnStore();
        }

        public virtual void OnItem()
        {
            controller.screens.store.ShowItems();
            controller.counter.OnStore();
        }

        protected virtual void OnColorAnimationStart()
        {
            // Each cycle tweens this node with fresh random arguments, and the finish callback
            // starts the next cycle, so the loop ends only through StopTweens.
            StopTweens();
            Sequence(
                Tweener_Move.Move(this, Math.Random(10d, 20d), 0, 0, Math.Random(0.1, 0.9)),
                Tweener_Misc.Finish(this, () =>
                {
                    OnColorAnimationFinish();
                })
            );
        }

        protected virtual void OnColorAnimationFinish()
        {
            OnColorAnimationStart();
        }

        public virtual void Reset()
        {
            controller.Reset();
        }

        public virtual void UpdateMenu()
        {
            controller.generator.UpdateMenu();
        }

        public virtual void UpdateFinish()
        {
            controller.generator.UpdateFinish();
            controller.race.UpdateFinish();
        }

        public virtual void UpdateGame()
        {
            controller.generator.UpdateGame();
            controller.curvature.UpdateGame();
            controller.race.UpdateGame();
        }

        public virtual void UpdateRevive()
        {
            controller.generator.UpdateRevive();
            controller.race.UpdateRevive();
        }

        /// <summary>
        /// The hue is the node's z, so z must stay in 0 to 1 for Color.HSVToRGB. Example: z 0.5,
        /// saturation 0.6 and value 0.8 give RGB 0.32, 0.8, 0.8.
        /// </summary>
        public virtual Color GetColor()
        {
            return Color.HSVToRGB(Node_Position.GetPositionZ(this), saturation, value);
        }

        public virtual float GetColorH()
        {
            return Node_Position.GetPositionZ(this);
        }

        public virtual float GetColorS()
        {
            return saturation;
        }

        public virtual float GetColorV()
        {
            return value;
        }

        /// <summary>
        /// Returns only the English ordinal suffix, not the number. The tens digit is tested first
        /// so that 11 to 13 get th. Examples: 21 gives st, 23 gives rd, and 112 has a tens digit of
        /// 1, so it gives th. The parameter hides the value field inside this method.
        /// </summary>
        public virtual string PositionIndex(int value)
        {
            string result = string.Empty;
            int ones = value % 10;
            int tens = (int)Math.Floor(value / (double)10) % 10;
            if (tens == 1)
            {
                result = "th";
            }
            else
            {
                switch (ones)
                {
                    case 1:
                        result = "st";
                        break;
                    case 2:
                        result = "nd";
                        break;
                    case 3:
                        result = "rd";
                        break;
                    default:
                        result = "th";
                        break;
                }
            }
            return result;
        }

        public virtual void UpdatePromotion()
        {

        }

        protected override void Update()
        {
            base.Update();
            if (controller.character.states.create)
            {
                // The camera's z becomes the larger of its own z and the character's z minus 10,
                // so it never moves back. Example: camera at 40 and character at 55 give 45, while
                // a character at 45 leaves it at 40.
                Node_Position.SetPosition(controller.cameras.main, Node_Position.GetPositionX(controller.cameras.main), Node_Position.GetPositionY(controller.cameras.main), Math.Max(Node_Position.GetPositionZ(controller.cameras.main), Node_Position.GetPositionZ(controller.character) - 10));
                Node_Position.SetPosition(parent, Node_Position.GetPositionX(parent), Node_Position.GetPositionY(parent), Node_Position.GetPositionZ(controller.cameras.main));
            }
        }

        /// <summary>
        /// Repeats the gameplay reset from OnMenu without touching screen visibility, the camera
        /// pose, the counter or curvature.
        /// </summary>
        public void ChangeGameType()
        {
            controller.levelData.OnMenu();
            controller.generator.OnMenu();
            controller.race.OnMenu();
            controller.screens.game.OnMenu();
            controller.character.CreateCharacterTrail();
            controller.cameras.main.GetComponent<Grayscale>().Animate(0, 0);
            StopTweens();
            Node_Position.SetPosition(this, 0, 0, Math.Random(0.1, 0.9));
        }
    }
}
