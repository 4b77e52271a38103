/*
 * Shows a seven-step daily reward panel. The current step is kept in Storage under
 * promotion.index, and the time of the last advance under promotion.time. OnShow advances,
 * restarts or keeps the step, GetIndex exposes it, and State reports whether the 24-hour mark has
 * passed. CustomShow builds the panel and slides it in, OnComplete plays the claim animation and
 * closes, and OnClose picks the next controller state from previousState.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Screens;
// ReSharper disable UnassignedField.Global

namespace Telretor.Application.Screens
{
    public class Promotion : Screen
    {
        [Header("Promotion references")]
        public Texts texts;
        public Node background;
        public Node element1;
        public Node element2;
        public Node element3;
        public Node element4;
        public Node element5;
        public Node element6;
        public Node element7;

        /// <summary>
        /// Step in the cycle, 1 to 7 once advanced; read by GetIndex.
        /// </summary>
        protected int index;

        public Animator ani;

        [System.Serializable] public struct Texts
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnShow()
        {
            base.OnShow();
            ani.SetBool("aniPlay", false);
            // Under 24 hours since the stored time, the stored step is reused. Between 24 and 48
            // hours the step advances by one, and at 48 hours or more it restarts at 1. In both
            // advancing cases the time is set to now and saved. For example, stored step 3 becomes
            // 4 after 30 hours and 1 after 50 hours.
            if (Times.HoursElapsedSince("promotion.time", 24))
            {
                if (Times.HoursElapsedSince("promotion.time", 24 * 2))
                {
                    Storage.SetInt("promotion.time", Times.Now());
                    index = 1;
                }
                else
                {
                    Storage.SetInt("promotion.time", Times.Now());
                    index = Storage.GetInt("promotion.index") + 1;
                }
                // After day 7 the cycle wraps: day 8 becomes 1, and 1 is stored so the next day
                // reads as 2.
                if (index >= 8)
                {
                    index = 1;
                }
                Storage.SetInt("promotion.index", index);
                Storage.Save();
            }
            else
            {
                index = Storage.GetInt("promotion.index");
            }
            element1.Create();
            element2.Create();
            element3.Create();
            element4.Create();
            element5.Create();
            element6.Create();
            element7.Create();
            
        }

        public override void OnHide()
        {
            base.OnHide();
            element1.Destroy();
            element2.Destroy();
            element3.Destroy();
            element4.Destroy();
            element5.Destroy();
            element6.Destroy();
            element7.Destroy();
        }

        public override bool CustomShow()
        {
            
            // Create and OnShow are called here directly, so the step is computed and all seven
            // elements exist before the panel moves. The background starts one screen width to the
            // right and springs to 0 over 1 s with an elastic ease.
            Create();
            OnShow();
            background.Create();
            Node_Color.SetFade(background, 1);
            Node_Position.SetPosition(background, controller.GetWidth(), 0);
            background.Sequence(Tweener_Move.Move(background, 1, 0, 0, 0).SetEase(Ease.OutElastic, 0f, 0.6f));
            return true;
        }

        public override bool CustomHide()
        {
            // The elements are removed at once. The background then fades over 0.5 s and moves to
            // a y equal to the screen height over 1 s, and only the end of that move destroys the
            // screen.
            OnHide();
            background.Spawn(
                background.Sequence(Tweener_Color.Fade(background, 0.5f, 0)),
                background.Sequence(Tweener_Move.Move(background, 1, 0, controller.GetHeight(), 0).SetEase(Ease.OutElastic, 0f, 0.6f), 
                    Tweener_Misc.Finish(background, delegate()
                { 
                    Destroy();
                }))
            );
            return true;
        }

        public virtual void OnComplete()
        {
            // OnShow resets the animator flag to false, so each showing starts without the claim
            // animation. After 1.5 s the animator object is hidden and the panel closes.
            ani.SetBool("aniPlay", true);
            background.Sequence(Tweener_Delay.Delay(this, 1.5), Tweener_Misc.Finish(this, delegate()
            {
                ani.gameObject.SetActive(false);
                OnClose();
            }));
        }

        public virtual void OnClose()
        {
            Hide(delegate()
            {
                // Where to go after closing depends on controller.previousState. Game or revive goes
                // on to the finish screen; otherwise an app-rate prompt is shown first.
                switch (controller.previousState)
                {
                    case Controller.State.NONE:
                        AdsManager.Instance.ShowAppRate();
                        controller.ChangeState(Controller.State.MENU);
                        break;
                    case Controller.State.GAME:
                    case Controller.State.REVIVE:
                        controller.ChangeState(Controller.State.FINISH);
                        break;
                    default:
                        AdsManager.Instance.ShowAppRate();
                        controller.ChangeState(Controller.State.NONE);
                        break;
                }
            });
        }

        public virtual int GetIndex()
        {
            return index;
        }

        /// <summary>
        /// Uses the same key and 24-hour threshold as OnShow's first check, but writes nothing.
        /// </summary>
        public virtual bool State()
        {
            return Times.HoursElapsedSince("promotion.time", 24);
        }
    }
}
