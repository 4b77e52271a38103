/*
 * Offers a second chance after a run ends, with a five-second countdown, a rewarded-video option
 * and a gem purchase whose price grows with each revive. CustomShow prices the offer, starts the
 * countdown and pops the buttons in; if the countdown runs out, OnClose sends the controller to
 * FINISH. OnAction and OnBuy stop the countdown and return the controller to GAME. They also
 * animate the camera's grayscale from 1 to 0, move the camera, and respawn the character with
 * revive invulnerability. counter.reviveTime feeds the price and is raised by each revive.
 */
using Telretor.Entities;
using UnityEngine;
using DG.Tweening;

namespace Telretor.Application.Screens
{
    public class Revive : Screen
    {
        [Header("Continue references")]
        public Node background;
        public Buttons buttons;
        public Texts texts;
        public global::Telretor.Entities.Text textCountDown;
        public Button imgCircle;
        
        /// <summary>
        /// Price computed in CustomShow and checked again in OnBuy.
        /// </summary>
        private int reviveCost;
        /// <summary>
        /// Seconds left on the countdown. CustomShow resets it to 5, and each step of the circle
        /// sequence lowers it.
        /// </summary>
        private int countDown = 5;
        
        public Revive()
        {
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public override bool CustomShow()
        {
            AdsManager.Instance.ReportEvent("revivepage_show", string.Empty, string.Empty);
            AdsManager.Instance.ReportEvent("video_entrance_show", "1", string.Empty);
            // The price is 50 gems plus 20 for each revive already used: 50 for the first revive,
            // 70 for the second, 90 for the third.
            reviveCost = (controller.counter.reviveTime * 20 + 50);
            texts.reviveCost.SetData(reviveCost);
            countDown = 5;
            textCountDown.SetText("" + countDown);
            Node_Rotation.SetRotation(imgCircle, Vector3.zero);
            Node_Color.SetFade(this, 0);
            Sequence(Tweener_Color.Fade(this, 0.2, 1));
            // The circle's sequence has five rotate steps with targets alternating between 180 and
            // 360. Each step is followed by a decrement and label update, so the label goes 5, 4,
            // 3, 2, 1, 0. The last step also calls OnClose, so letting the sequence finish ends
            // the run.
            imgCircle.Sequence(Tweener_Rotate.Rotate(imgCircle, 1, 180), Tweener_Misc.Finish(imgCircle, delegate
            {
                countDown--;
                textCountDown.SetText("" + countDown);
            }), Tweener_Rotate.Rotate(imgCircle, 1, 360), Tweener_Misc.Finish(imgCircle, delegate
            {
                countDown--;
                textCountDown.SetText("" + countDown);
            }), Tweener_Rotate.Rotate(imgCircle, 1, 180), Tweener_Misc.Finish(imgCircle, delegate
            {
                countDown--;
                textCountDown.SetText("" + countDown);
            }), Tweener_Rotate.Rotate(imgCircle, 1, 360), Tweener_Misc.Finish(imgCircle, delegate
            {
                countDown--;
                textCountDown.SetText("" + countDown);
            }), Tweener_Rotate.Rotate(imgCircle, 1, 180), Tweener_Misc.Finish(imgCircle, delegate
            {
                countDown--;
                textCountDown.SetText("" + countDown);
                OnClose();
            }));
            // The action button is created here. All three buttons start at scale 0 and grow after
            // 0.5 s, and the text grows after 0.2 s.
            buttons.action.Create();
            Node_Scale.SetScale(buttons.action, 0);
            buttons.action.Sequence(Tweener_Delay.Delay(buttons.action, 0.5), Tweener_Scale.Scale(buttons.action, 0.2, 1).SetEase(Ease.InOutSine));
            Node_Scale.SetScale(buttons.close, 0);
            buttons.close.Sequence(Tweener_Delay.Delay(buttons.close, 0.5), Tweener_Scale.Scale(buttons.close, 0.2, 1).SetEase(Ease.InOutSine));
            Node_Scale.SetScale(buttons.revive, 0);
            buttons.revive.Sequence(Tweener_Delay.Delay(buttons.revive, 0.5), Tweener_Scale.Scale(buttons.revive, 0.2, 1).SetEase(Ease.InOutSine));
            Node_Scale.SetScale(texts.text, 0);
            texts.text.Sequence(Tweener_Delay.Delay(texts.text, 0.2), Tweener_Scale.Scale(texts.text, 0.2, 1).SetEase(Ease.InOutSine));
            return false;
        }

        public override bool CustomHide()
        {
            // In GAME it returns false and starts no fade. While still in REVIVE it fades the
            // screen out over 0.2 s and then calls OnHide and Destroy. Any other state returns
            // true without starting anything here.
            switch (controller.state)
            {
                case Controller.State.GAME:
                    return false;
                case Controller.State.REVIVE:
                    Sequence(Tweener_Color.Fade(this, 0.2, 0), Tweener_Misc.Finish(this, delegate
                    {
                        OnHide();
                        Destroy();
                    }));
                    break;
            }
            return true;
        }

        public virtual void OnAction()
        {
            
            // The countdown is paused rather than stopped while the video plays, so DOPlay can
            // resume it if no reward is given.
            buttons.action.DOPause();
            imgCircle.DOPause();
            AdsManager.Instance.ShowRewardedVideo(delegate(bool state)
            {
                if (state)
                {
                    // On success the tweens are stopped, so the countdown cannot reach OnClose and
                    // send the game to FINISH during the revive.
                    buttons.action.StopTweens();
                    imgCircle.StopTweens();
                    AdsManager.Instance.ReportEvent("revivepage_click", "2", "1");
                    AdsManager.Instance.ReportEvent("video_entrance_click", "1", "1");
                    Hide(delegate()
                    {
                        // counter.reset is cleared before the state change to GAME, and the
                        // grayscale is then animated from 1 to 0.
                        controller.counter.reset = false;
                        controller.ChangeState(Controller.State.GAME);
                        AdsManager.Instance.UmEvent("VideoRevive", controller.counter.values.track.current.ToString());
                        controller.cameras.main.GetComponent<Telretor.Post.Grayscale>().Animate(1, 0);
                        Hide(delegate()
                        {
                            // Counting the revive raises the next price by 20.
                            controller.counter.reviveTime++;
                            controller.cameras.main.GetComponent<Camera>().DOFieldOfView(60, 0.5f);
                            // Over 1 s the camera tilts to -2 on x and moves to y 2.2, 50 units
                            // back on z. When the move ends, the character is created at x 0, y
                            // 0.5 and the camera's new z, then made invulnerable.
                            controller.cameras.main.Sequence(Tweener_Rotate.Rotate(controller.cameras.main, 1, -2, 0, 0).SetEase(Ease.InOutSine));
                            controller.cameras.main.Sequence(Tweener_Move.Move(controller.cameras.main, 1, 0, 2.2, Node_Position.GetPositionZ(controller.cameras.main) - 50).SetEase(Ease.InOutSine), 
                                Tweener_Misc.Finish(controller.cameras.main, delegate()
                            {
                                Node_Position.SetPosition(controller.character.Create(), 0,0.5f,Node_Position.GetPositionZ(controller.cameras.main));
                                controller.character.ReviveInvulnerable();
                            }));
                        });
                    });
                }
                else
                {
                    // With no reward, both tweens resume from where they paused and a message is
                    // shown.
                    AdsManager.Instance.ReportEvent("revivepage_click", "2", "2");
                    AdsManager.Instance.ReportEvent("video_entrance_click", "1", "2");
                    controller.ShowMsg(I18NManager.Instance.GetValue("Reward based video ad is not ready yet"));
                    buttons.action.DOPlay();
                    imgCircle.DOPlay();
                }
            });
        }
        public virtual void OnBuy()
        {
            buttons.action.StopTweens();
            imgCircle.StopTweens();
            // An exact match counts as enough, so 90 gems cover a 90-gem price. The revive count
            // is raised, the price is deducted through OnCoin and the counter is saved, all before
            // any animation starts.
            if (controller.counter.values.currency >= reviveCost)
            {
                controller.counter.reviveTime++;
                controller.counter.OnCoin(-reviveCost);
                controller.counter.Save();
                AdsManager.Instance.ReportEvent("revivepage_click", "4", string.Empty);
                AdsManager.Instance.UmEvent("CoinRevive", controller.counter.values.track.current.ToString());
                // The gem path runs the same restore as the video path, except that the
                // field-of-view change comes before the state change.
                Hide(delegate()
                {
                    controller.counter.reset = false;
                    controller.cameras.main.GetComponent<Camera>().DOFieldOfView(60, 0.5f);
                    controller.ChangeState(Controller.State.GAME);
                    controller.cameras.main.GetComponent<Telretor.Post.Grayscale>().Animate(1, 0);
                    Hide(delegate()
                    {
                        controller.cameras.main.Sequence(Tweener_Rotate.Rotate(controller.cameras.main, 1, -2, 0, 0).SetEase(Ease.InOutSine));
                        controller.cameras.main.Sequence(Tweener_Move.Move(controller.cameras.main, 1, 0, 2.2, Node_Position.GetPositionZ(controller.cameras.main) - 50).SetEase(Ease.InOutSine),
                            Tweener_Misc.Finish(controller.cameras.main, delegate()
                        {
                            Node_Position.SetPosition(controller.character.Create(), 0, 0.5f, Node_Position.GetPositionZ(controller.cameras.main));
                            controller.character.ReviveInvulnerable();
                        }));
                    });
                });
            }
            else
            {
                controller.ShowMsg(I18NManager.Instance.GetValue("Not enough Gems"));
            }
        }
        /// <summary>
        /// Reached from the close button or when the countdown reaches 0.
        /// </summary>
        public virtual void OnClose()
        {
            Hide(delegate()
            {
                controller.ChangeState(Controller.State.FINISH);
                AdsManager.Instance.ReportEvent("revivepage_click", "1", string.Empty);
            });
        }
        [System.Serializable] public struct Buttons
        {
            public Button action;
            public Button close;
            public Button revive;
        }
        [System.Serializable] public struct Texts
        {
            public global::Telretor.Entities.Text text;
            public global::Telretor.Entities.Text reviveCost;
        }
    }
}
