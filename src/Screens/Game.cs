/*
 * Drives the in-race HUD: a track progress bar in normal mode, a distance readout in endless mode,
 * the race position badge, the fly power-up button with its timer, and a fly tutorial. The
 * controller lays out the pre-race view through OnMenu for the current game type, then animates it
 * into the race layout through OnGame; Update then refreshes progress or distance every frame.
 * Flying goes from BtnUseFly to the counter and character, then to StartFly, which sets inFly so
 * Update keeps the timer and fill image current until StopFly. The tutorial halves Time.timeScale,
 * and UseFly or OnHide puts it back to 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Screens;
// ReSharper disable UnusedAutoPropertyAccessor.Local
// ReSharper disable UnassignedField.Global

namespace Telretor.Application.Screens
{
    public class Game : global::Telretor.Application.Screens.Screen
    {
        [Header("Game references")]
        public Node progress;
        public Node progressBackground;
        public Node progressForeground;
        public Node progressElement;
        /// <summary>
        /// Race position badge. OnGame creates it and pops it in, OnMenu removes it, and
        /// UpdateRacePosition pulses it.
        /// </summary>
        public Node componentPosition;
        public Node tutorialFly;
        public Node tutorialFlyFinger;
        public Node tutorialArrow;
        [Space]
        public Node componentFly;
        public Image flyProgress;
        
        [Space]
        public Buttons buttons;
        public Texts texts;
        public Endless endless;
        

        [Serializable] public struct Buttons
        {
            public global::Telretor.Entities.Button btnFly;
        }

        [Serializable] public struct Texts
        {
            public global::Telretor.Entities.Text track;
            public global::Telretor.Entities.Text positionValue;
            public global::Telretor.Entities.Text positionIndex;
            public global::Telretor.Entities.Text flyTime;
        }
        
        /// <summary>
        /// Endless-mode widgets. OnMenu creates only the container and removes the four texts.
        /// OnGame creates the texts, starting distance at 0 and the best at
        /// counter.values.maxDistance.
        /// </summary>
        [Serializable] public struct Endless
        {
            public Node componentEndless;
            public global::Telretor.Entities.Text distanceTitle;
            public global::Telretor.Entities.Text distance;
            public global::Telretor.Entities.Text distanceBestT;
            public global::Telretor.Entities.Text distanceBest;
        }

        /// <summary>
        /// Set by ShowTutorialFly while the tutorial runs at half speed. OnHide and UseFly check or
        /// clear it when they return Time.timeScale to 1.
        /// </summary>
        private bool isInTutorial = false;


        protected float startTouchTime;
        protected Vector2 startFingerPos;

        /// <summary>
        /// Gates the per-frame fly timer refresh in Update.
        /// </summary>
        private bool inFly;

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
            // Ending any flight here clears inFly and removes the fly panel when the screen goes
            // away.
            StopFly();
            // Hiding also drops the tutorial overlay and its half speed, so they cannot outlive
            // the race screen. LevelData.OnGame shows the tutorial again after a revive.
            tutorialFly.Destroy();
            if (isInTutorial)
            {
                Time.timeScale = 1f;
                isInTutorial = false;
            }
        }

        /// <summary>
        /// Shrinks the fly button to 0 over 0.5 s while a 0.5 s delay runs on the screen itself;
        /// OnHide and Destroy run only after that delay. It returns true, unlike the base Screen's
        /// false.
        /// </summary>
        public override bool CustomHide()
        {
            Tweener_Scale.Scale(buttons.btnFly, 0.5, 0);
            Sequence(Tweener_Delay.Delay(this, 0.5), Tweener_Misc.Finish(this, delegate()
            {
                OnHide();
                Destroy();
            }));
            return true;
        }

        /// <summary>
        /// Lays out the pre-race view. The fly button is set to scale 0 so OnGame or
        /// ShowTutorialFly can scale it back in.
        /// </summary>
        public virtual void OnMenu()
        {
            StopFly();
            Node_Scale.SetScale(buttons.btnFly, 0);
            if (controller.gameType == Controller.GameType.NORMAL)
            {
                endless.componentEndless.Destroy();
                endless.distance.Destroy();
                endless.distanceTitle.Destroy();
                endless.distanceBest.Destroy();
                endless.distanceBestT.Destroy();
                texts.track.Create();
                Node_Color.SetFade(texts.track, 1);
                // The track number shown is one higher than counter.values.track.current, so a
                // current value of 0 displays as 1.
                texts.track.SetData(controller.counter.values.track.current + 1);
                componentPosition.Destroy();
                progress.Create();
                // The progress bar rests at y -20 here, and OnGame slides it to -30 when the race
                // starts.
                Node_Position.SetPosition(progress, 0, -20, 0);
            } else
            {
                componentPosition.Destroy();
                progress.Destroy();
                endless.componentEndless.Create();
                endless.distance.Destroy();
                endless.distanceTitle.Destroy();
                endless.distanceBest.Destroy();
                endless.distanceBestT.Destroy();
            }
        }
        public virtual void OnGame()
        {
            // The tutorial flag is cleared at each race start, and ShowTutorialFly sets it again
            // if the tutorial runs.
            isInTutorial = false;
            // In tutorial races the button is left at scale 0 here, because ShowTutorialFly scales
            // it in instead.
            if (!controller.levelData.inTutorial)
            {
                Tweener_Scale.Scale(buttons.btnFly, 0.5, 1);
            }
            if (controller.gameType == Controller.GameType.NORMAL)
            {
                // The position badge is created only after the progress bar's 0.5 s slide
                // finishes. It then pops from scale 0 to 1 over 0.2 s, while the track label fades
                // out and is destroyed.
                progress.Sequence(Tweener_Move.Move(progress, 0.5, 0, -30, 0).SetEase(Ease.OutSine), Tweener_Misc.Finish(progress, delegate()
                {
                    componentPosition.Create();
                    Node_Scale.SetScale(componentPosition, 0);
                    componentPosition.Sequence(Tweener_Scale.Scale(componentPosition, 0.2, 1).SetEase(Ease.OutSine));
                }));
                texts.track.Sequence(Tweener_Color.Fade(texts.track, 0.2, 0), Tweener_Misc.Finish(texts.track, delegate() { texts.track.Destroy(); }));
            }else
            {
                // Endless mode shows the badge at once, with the same pop-in as the normal path.
                componentPosition.Create();
                Node_Scale.SetScale(componentPosition, 0);
                componentPosition.Sequence(Tweener_Scale.Scale(componentPosition, 0.2, 1).SetEase(Ease.OutSine));
                endless.distance.Create();
                endless.distanceTitle.Create();
                endless.distance.SetData(0);
                endless.distanceBestT.Create();
                endless.distanceBest.Create();
                endless.distanceBest.SetData(controller.counter.values.maxDistance);
            }
        }

        /// <summary>
        /// Shows the character's race position and, beside it, environment.PositionIndex for the
        /// same value. With update set, running badge tweens are stopped first, so repeated calls
        /// restart a single 1.1-then-1 pulse instead of stacking.
        /// </summary>
        public virtual void UpdateRacePosition(bool update)
        {
            texts.positionValue.SetData(controller.character.GetRacePosition());
            texts.positionIndex.SetData(controller.environment.PositionIndex(controller.character.GetRacePosition()));
            if (update)
            {
                componentPosition.StopTweens();
                componentPosition.Sequence(Tweener_Scale.Scale(componentPosition, 0.1, 1.1), Tweener_Scale.Scale(componentPosition, 0.2, 1));
            }
        }

        protected override void Update()
        {
            base.Update();
            if (inFly)
            {
                // Read every frame while flying. The text has one decimal place and the fill is
                // flight time over 10, so 7.5 shows "7.5" and fills 0.75. Anything above 10 shows
                // a full bar, because Image.fillAmount is clamped to 0–1.
                float flyTime = controller.character.GetFlyTime();
                texts.flyTime.SetText(flyTime.ToString("0.0"));
                flyProgress.fillAmount = flyTime / 10;
            }
            if (controller.gameType == Controller.GameType.NORMAL)
            {
                // Progress is the character's z divided by the track distance. The marker's x maps
                // that onto the bar's width minus 22, centred on 0. With a width of 622, progress
                // 0 puts the marker at -300, 0.5 at 0 and 1 at 300.
                Node_Progress.SetProgress(progressForeground, Node_Position.GetPositionZ(controller.character) / controller.race.GetTrackDistance());
                Node_Position.SetPositionX(progressElement, (Node_Size.GetWidth(progressForeground) - 22) * (Node_Progress.GetProgress(progressForeground) - 0.5));
            }
            else
            {
                // Endless distance is the character's z minus 10, rounded, so z 10 reads 0 and z
                // 135.6 reads 126.
                int distance = Telretor.Math.RoundToInt(Node_Position.GetPositionZ(controller.character) - 10);
                endless.distance.SetData(distance);
            }
            
        }

        /// <summary>
        /// Runs the game at half speed and shows the fly hint with a finger that taps the button in
        /// a loop. The finger snaps to y -143, waits 0.5, rises to 220 in 0.2, waits 0.5, returns
        /// to -143 and repeats yoyo style. The x is read once, so the finger keeps its horizontal
        /// place.
        /// </summary>
        public void ShowTutorialFly()
        {
            isInTutorial = true;
            Time.timeScale = 0.5f;
            tutorialFly.Create();
            Tweener_Scale.Scale(buttons.btnFly, 0.2f, 1);
            float x = Node_Position.GetPositionX(tutorialFlyFinger);
            tutorialFlyFinger.Sequence(Tweener_Misc.Finish(tutorialFlyFinger, delegate()
            {
                Node_Position.SetPositionY(tutorialFlyFinger, -143);
            }),Tweener_Delay.Delay(tutorialFlyFinger, 0.5f),Tweener_Move.Move(tutorialFlyFinger, 0.2f, x, 220, 0),Tweener_Delay.Delay(tutorialFlyFinger, 0.5f), Tweener_Move.Move(tutorialFlyFinger, 0.2f, x, -143, 0), Tweener_Misc.Loops(tutorialFlyFinger, LoopType.Yoyo));
        }

        /// <summary>
        /// Ends the fly tutorial: it clears levelData.beginFly, removes the overlay and finger,
        /// restores normal speed and calls counter.IncTutorial.
        /// </summary>
        public void UseFly()
        {
            controller.levelData.beginFly = false;
            tutorialFly.Destroy();
            tutorialFlyFinger.Destroy();
            Time.timeScale = 1f;
            controller.counter.IncTutorial();
            isInTutorial = false;
        }
        
        /// <summary>
        /// In the menu the button opens the store on its item tab instead of flying. In a race, a
        /// flight starts only when the counter allows one and the character is not already flying.
        /// A press during a flight does nothing, and the shop message appears only when the counter
        /// refuses.
        /// </summary>
        public void BtnUseFly()
        {
            if (controller.state == Controller.State.MENU)
            {
                controller.ChangeState(Controller.State.STORE);
                controller.screens.store.OnTabItem();
            } else if (controller.counter.CanUseFly())
            {
                if (!controller.character.IsInFly())
                {
                    // The counter is charged before the character starts flying, so StartFly then
                    // reads the new flight time.
                    controller.counter.UseFly();
                    controller.character.StartFly();
                    StartFly();
                }
            }
            else
            {
                controller.ShowMsg(global::I18NManager.Instance.GetValue("Not enough props to buy in the shop"));
            }
        }

        public void StartFly()
        {
            // A fly started while the tutorial is showing ends the tutorial first, so speed is
            // back to 1 before the flight.
            if (isInTutorial)
            {
                UseFly();
            }
            inFly = true;
            componentFly.Create();
            // Filled at once, so the values are already current before the first Update runs.
            float flyTime = controller.character.GetFlyTime();
            texts.flyTime.SetText(flyTime.ToString("0.0"));
            flyProgress.fillAmount = flyTime / 10;
        }

        public void StopFly()
        {
            inFly = false;
            componentFly.Destroy();
        }
    }
}
