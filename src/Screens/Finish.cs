/*
 * Drives the end-of-race results screen. Showing it fades the screen in, then fills different
 * texts, progress bars and buttons depending on whether the race was a normal track or endless
 * mode. In normal mode, a top-three finish plays a win animation, advances the pass-level bar and
 * may grant a track reward before the start button appears; any other finish shows a failure state
 * with restart. In endless mode, the distance reward bar is animated and a distance reward may be
 * granted. The button handlers return to the menu, open the store, play a rewarded video or report
 * click events.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Telretor.Application.Screens
{
    public class Finish : Screen
    {
        #region References (in Inspector)

        [Header("Finish references")]
        public Buttons buttons;
        public Texts   texts;

        /// <summary>
        /// When a reward is due, the animator's aniPlay flag is set; coinSound plays 1.5 s later,
        /// together with the reward itself.
        /// </summary>
        [Header("奖励动画")]
        public Animator ani;
        public AudioSource coinSound;

        [Space]
        [Header("普通关卡奖励")]
        public Node normalReward;
        [Header("普通关卡奖励")]
        public Node progressLv3;
        public UnityEngine.UI.Image imgLv3;
        public Node progressLv4;
        public UnityEngine.UI.Image imgLv4;
        public Node progressLv5;
        public UnityEngine.UI.Image imgLv5;
        /// <summary>
        /// Reassigned at runtime to imgLv3, imgLv4 or imgLv5, depending on the award level, so any
        /// Inspector value is replaced in normal mode.
        /// </summary>
        public UnityEngine.UI.Image norProgress;


        [Space]
        [Header("无尽关卡奖励")]
        public Node endlessReward;
        [Header("无尽里程奖励")]
        public UnityEngine.UI.Image endlessRewadProgress;

        #endregion

        #region Constructors

        public Finish()
        {
        }

        #endregion

        #region Callbacks

        
        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }
        

        #endregion

        #region Input

        public override bool CustomShow()
        {
            // Starts fully transparent so the 0.2 s fade to 1 is visible; all mode-specific setup
            // runs only in the Finish callback after that fade.
            Node_Color.SetFade(this, 0);
            AdsManager.Instance.ReportEvent("endgamepage_show", string.Empty, string.Empty);
            AdsManager.Instance.ReportEvent("video_entrance_show", "2", string.Empty);
            Sequence(Tweener_Color.Fade(this, 0.2, 1), Tweener_Misc.Finish(this, delegate ()
            {
                if (controller.gameType == Controller.GameType.NORMAL)
                {
                    normalReward.Create(true);
                    endlessReward.Destroy(true);

                    texts.title.Create(true);
                    texts.lvGet.SetText(controller.counter.values.lvAddCoin.ToString());
                    texts.position.SetText(controller.character.GetRacePosition() + controller.environment.PositionIndex(controller.character.GetRacePosition()));
                    texts.normalReward.SetText(controller.counter.values.track.passLvCoin.ToString());
                    //进度条
                    int passLv = controller.counter.values.track.passLv;
                    int tarLv = controller.counter.values.track.awardLv;
                    // Multiplying by 1.0f forces float division; for example, passLv 1 and awardLv
                    // 3 move the bar from 0.33 to 0.67.
                    float startProgress = passLv * 1.0f / tarLv;
                    float endProgress = (passLv + 1) * 1.0f /tarLv;
                    //显示进度条
                    if (tarLv == 3)
                    {
                        progressLv3.Create(true);
                        progressLv4.Destroy(true);
                        progressLv5.Destroy(true);
                        norProgress = imgLv3;
                    }
                    else if (tarLv == 4)
                    {
                        progressLv3.Destroy(true);
                        progressLv4.Create(true);
                        progressLv5.Destroy(true);
                        norProgress = imgLv4;
                    }
                    else
                    {
                        progressLv3.Destroy(true);
                        progressLv4.Destroy(true);
                        progressLv5.Create(true);
                        norProgress = imgLv5;
                    }
                    norProgress.fillAmount = startProgress;

                    // A win needs a place of 3 or better and the character still being created; a
                    // destroyed player takes the losing branch even if ranked high.
                    if (controller.character.GetRacePosition() <= 3 && controller.character.states.create)
                    {
                        AdsManager.Instance.UmEvent("PassLv", controller.counter.values.track.current.ToString());

                        // Both buttons stay hidden during the win animation; start is recreated
                        // only at the end of the chain below, after addPassLv and any reward have
                        // run.
                        buttons.start.Destroy(true);
                        buttons.restart.Destroy(true);
                        texts.status.SetText(I18NManager.Instance.GetValue("WIN"));

                        // The status text shrinks from 3x to normal size over 0.2 s; the position
                        // text does the same after a 0.1 s delay while fading in from 0.
                        Node_Scale.SetScale(texts.status, 3);
                        texts.status.Sequence(Tweener_Scale.Scale(texts.status, 0.2, 1));

                        Node_Scale.SetScale(texts.position, 3);
                        Node_Color.SetFade(texts.position, 0);
                        texts.position.Sequence(Tweener_Delay.Delay(texts.position, 0.1), Tweener_Color.Fade(texts.position, 0.1, 1), Tweener_Scale.Scale(texts.position, 0.1, 1));

                        // After a 0.5 s pause, the bar fills to endProgress over 1.5 s; only when
                        // that finishes is addPassLv called, and HasTrackReward is checked after
                        // it.
                        Sequence(Tweener_Delay.Delay(this, 0.5f), ShortcutExtensions46.DOFillAmount(norProgress, endProgress, 1.5f), Tweener_Misc.Finish(this, 
                            delegate ()
                        {
                            controller.counter.addPassLv();
                            if (controller.counter.HasTrackReward())
                            {
                                // The reward animation starts first; 1.5 s later the coin sound
                                // plays, RewardTrack is applied and the start button appears.
                                ani.SetBool("aniPlay", true);
                                Sequence(Tweener_Delay.Delay(this, 1.5f), Tweener_Misc.Finish(this, delegate ()
                                {
                                    Sound.Play(this, coinSound);
                                    controller.counter.RewardTrack();
                                    buttons.start.Create(true);
                                }));
                            }
                            else
                            {
                                buttons.start.Create(true);
                            }
                        }));
                    }
                    else
                    {
                        // A loss offers only restart, and the status and position texts scale up
                        // from zero over 0.2 s.
                        AdsManager.Instance.UmEvent("GameLose", controller.counter.values.track.current.ToString());
                        buttons.start.Destroy(true);
                        buttons.restart.Create(true);
                        texts.status.SetText(I18NManager.Instance.GetValue("FAILED"));
                        Node_Scale.SetScale(texts.status, 0);
                        texts.status.Sequence(Tweener_Scale.Scale(texts.status, 0.2, 1));

                        Node_Scale.SetScale(texts.position, 0);
                        texts.position.Sequence(Tweener_Scale.Scale(texts.position, 0.2, 1));
                    }
                }
                else
                {
                    AdsManager.Instance.UmEvent("GameLoseEndless", controller.counter.values.track.current.ToString());
                    normalReward.Destroy(true);
                    endlessReward.Create(true);

                    buttons.start.Destroy(true);
                    // Unlike the normal win path, restart is shown at once here, and it is created
                    // again when the bar chain ends.
                    buttons.restart.Create(true);

                    texts.endlessLvGet.SetText(controller.counter.values.lvAddCoin.ToString());
                    texts.maxDistance.SetText(controller.counter.values.maxDistance.ToString());
                    texts.curDistance.SetText(controller.counter.values.distance.ToString());
                    texts.disAward.SetText(controller.counter.values.distanceCoin.ToString());

                    // This is an equality test, so a run that only ties the saved maximum also
                    // shows NEW RECORD.
                    if (controller.counter.values.maxDistance == controller.counter.values.distance)
                    {
                        texts.status.SetText(I18NManager.Instance.GetValue("NEW RECORD"));

                        texts.title.Destroy(true);

                        Node_Scale.SetScale(texts.status, 3);
                        texts.status.Sequence(Tweener_Scale.Scale(texts.status, 0.1, 1));

                        Node_Scale.SetScale(texts.curDistance, 3);
                        Node_Color.SetFade(texts.curDistance, 0);
                        texts.curDistance.Sequence(Tweener_Delay.Delay(texts.curDistance, 0.1f), Tweener_Color.Fade(texts.curDistance, 0.1, 1), Tweener_Scale.Scale(texts.curDistance, 0.1, 1));
                    }
                    else
                    {
                        texts.title.Create(true);

                        texts.status.SetText(I18NManager.Instance.GetValue("FINISHED"));
                        Node_Scale.SetScale(texts.status, 0);
                        texts.status.Sequence(Tweener_Scale.Scale(texts.status, 0.2, 1));

                        Node_Scale.SetScale(texts.curDistance, 3);
                        texts.curDistance.Sequence(Tweener_Scale.Scale(texts.curDistance, 0.2, 1));

                    }

                    // Both fractions share targetDistance; for example, last 200, current 500 and
                    // target 1000 move the bar from 0.2 to 0.5.
                    float startProgress = controller.counter.values.lastRewardDistance * 1.0f / controller.counter.values.targetDistance;
                    float endProgress = controller.counter.values.rewardDistance * 1.0f / controller.counter.values.targetDistance;
                    endlessRewadProgress.fillAmount = startProgress;
                    // With both fractions in 0..1, the difference over 20 is at most 0.05, so the
                    // fill takes the 1 s floor; a longer fill needs a difference above 20.
                    float duration = Math.Max((endProgress - startProgress) / 20f, 1.0f);
                    
                    Sequence(Tweener_Delay.Delay(this, 0.2), ShortcutExtensions46.DOFillAmount(endlessRewadProgress, endProgress, duration), Tweener_Misc.Finish(this,
                        delegate ()
                        {
                            // Same pattern as the track reward: set the animator flag, wait 1.5 s,
                            // then play the coin sound, apply RewardDistance and show restart.
                            if (controller.counter.HasDistanceReward())
                            {
                                ani.SetBool("aniPlay", true);
                                Sequence(Tweener_Delay.Delay(this, 1.5f), Tweener_Misc.Finish(this, delegate ()
                                {
                                    Sound.Play(this, coinSound);
                                    controller.counter.RewardDistance();
                                    buttons.restart.Create(true);
                                }));
                            }
                            else
                            {
                                buttons.restart.Create(true);
                            }
                        }));
                }
            }));

            return false;
        }

        public override bool CustomHide()
        {
            return false;
        }

        /// <summary>
        /// Returns to the menu with needShowMenu false, unlike OnHome, which sets it true;
        /// OnRestart does the same but reports click code 0 instead of 6.
        /// </summary>
        public virtual void OnBtnStart()
        {
            controller.needShowMenu = false;
            controller.ChangeState(Controller.State.MENU);
            Hide();
            AdsManager.Instance.ReportEvent("endgamepage_click", "6", string.Empty);
        }

        public virtual void OnRestart()
        {
            controller.needShowMenu = false;
            controller.ChangeState(Controller.State.MENU);
            Hide();

            AdsManager.Instance.ReportEvent("endgamepage_click", "0", string.Empty);
        }

        public virtual void OnVideo()
        {
            // A true result grants 50 coins and saves at once; the third analytics value is 1 for
            // true and 2 for false.
            AdsManager.Instance.ShowRewardedVideo((bool state) =>
            {
                if (state)
                {
                    controller.counter.OnCoin(50);
                    controller.counter.Save();

                    AdsManager.Instance.ReportEvent("endgamepage_click", "1", "1");
                    AdsManager.Instance.ReportEvent("video_entrance_click", "2", "1");
                }
                else
                {
                    AdsManager.Instance.ReportEvent("endgamepage_click", "1", "2");
                    AdsManager.Instance.ReportEvent("video_entrance_click", "2", "2");
                }
            });
        }
        public virtual void OnTop()
        {
        }

        public virtual void OnRate()
        {
            AdsManager.Instance.Rate();
            AdsManager.Instance.ReportEvent("endgamepage_click", "2", string.Empty);
        }

        public virtual void OnStore()
        {
            // Switches state without hiding this screen, unlike the menu buttons.
            controller.ChangeState(Controller.State.STORE);
            AdsManager.Instance.ReportEvent("endgamepage_click", "5", string.Empty);
        }
        public virtual void OnSound()
        {
            // Only reports the click; no sound state is changed here.
            AdsManager.Instance.ReportEvent("endgamepage_click", "4", string.Empty);
        }
        public virtual void OnMore()
        {
            AdsManager.Instance.ShowMoreGame();
            AdsManager.Instance.ReportEvent("endgamepage_click", "3", string.Empty);
        }

        public virtual void OnFacebook()
        {
            AdsManager.Instance.OpenFacebook();
        }

        public virtual void OnHome()
        {
            controller.needShowMenu = true;
            controller.ChangeState(Controller.State.MENU);
            Hide();
        }

        #endregion

        #region Updaters

        #endregion

        #region Animations

        #endregion

        #region Structs

        /// <summary>
        /// Wired in the Inspector; CustomShow shows and hides these two with Create and Destroy,
        /// depending on mode and outcome.
        /// </summary>
        [Serializable]
        public struct Buttons
        {
            public Telretor.Entities.Button start;
            public Telretor.Entities.Button restart;
        }

        /// <summary>
        /// position, lvGet and normalReward serve normal mode; maxDistance, curDistance,
        /// endlessLvGet and disAward serve endless mode; title and status are used in both.
        /// </summary>
        [Serializable]
        public struct Texts
        {
            public Telretor.Entities.Text title;
            public Telretor.Entities.Text status;
            public Telretor.Entities.Text position;
            public Telretor.Entities.Text lvGet;
            public Telretor.Entities.Text normalReward;
            public Telretor.Entities.Text maxDistance;
            public Telretor.Entities.Text curDistance;
            public Telretor.Entities.Text endlessLvGet;
            public Telretor.Entities.Text disAward;
        }

        #endregion
    }
}
