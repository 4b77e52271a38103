/*
 * Plays a reward popup that animates in a background, a currency icon and two decorations, credits
 * the given amount to the controller's counter, then hides itself. Show(int) stores the amount
 * before calling Show, and CustomShow reads it for both the label and the credit. CustomShow
 * schedules the entry sequences plus a 2 s timer that calls Hide. CustomHide stops running tweens,
 * plays exit sequences and, after 0.5 s, calls OnHide and Destroy.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Telretor.Entities;

namespace Telretor.Application.Popups
{
    public class CurrencyPromotion : Popup
    {
        [Header("CurrencyPromotion references")]
        public Telretor.Entities.Text text;
        public Node currency;
        public Node background;
        public Node decoration1;
        public Node decoration2;

        [Header("CurrencyPromotion audio references")]
        public Audio audio;

        /// <summary>
        /// Calling the parameterless Show leaves whatever amount was stored before, which is 0 on a
        /// fresh instance.
        /// </summary>
        protected int value;

        [System.Serializable]
        public struct Audio
        {
            public AudioSource action;
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public virtual void Show(int value)
        {
            this.value = value;

            Show();
        }

        public override bool CustomShow()
        {
            Create();

            OnShow();

            background.Create();
            // Resetting the background to opaque white first means every show starts its delayed
            // Color step from the same colour.
            background.SetColor(1.0f, 1.0f, 1.0f, 1.0f);
            background.Sequence(
                background.Delay(0.05f),
                background.Color(0.3f, 0.12f, 0.12f, 0.12f, 1.0f)
            );

            text.SetData(value);

            currency.Create();
            // Zero fade and scale keep the icon invisible until its sequences start after the 0.5
            // s delay.
            currency.SetFade(0.0f);
            currency.SetScale(0.0f);
            currency.Spawn(
                currency.Sequence(
                    currency.Delay(0.5f),
                    currency.Finish(() =>
                    {
                        // The coin credit, the save and the sound run in the Finish step after the
                        // 0.5 s delay rather than on entry, so the counter changes only when that
                        // step is reached.
                        controller.counter.OnCoin(value);
                        controller.counter.Save();

                        Sound.Play(audio.action);
                    }),
                    currency.Scale(0.6f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                ),

                currency.Sequence(
                    currency.Delay(0.5f),
                    currency.Fade(0.6f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                )
            );

            decoration1.Create();
            decoration1.SetFade(0.0f);
            decoration1.SetScale(0.0f);
            // Resetting rotation gives the incremental loop a known starting angle; no loop count
            // is given here, which is why CustomHide stops this node's tweens.
            decoration1.SetRotation(0.0f);
            decoration1.Spawn(
                decoration1.Sequence(
                    decoration1.Delay(0.3f),
                    decoration1.Fade(0.6f, 0.4f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                ),

                decoration1.Sequence(
                    decoration1.Delay(0.3f),
                    decoration1.Scale(0.6f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                ),

                decoration1.Sequence(
                    decoration1.RotateBy(1.0f, 0.0f, 0.0f, 10.0f),
                    decoration1.Loops(LoopType.Incremental)
                )
            );

            decoration2.Create();
            decoration2.SetFade(0.0f);
            decoration2.SetScale(0.0f);
            decoration2.Spawn(
                decoration2.Sequence(
                    decoration2.Delay(0.2f),
                    decoration2.Scale(0.6f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                ),

                decoration2.Sequence(
                    decoration2.Delay(0.2f),
                    decoration2.Fade(0.6f).SetEase(Ease.OutElastic, 0.0f, 0.6f)
                )
            );

            // Hide is scheduled 2 s after the show starts, so the popup dismisses itself without
            // input.
            Sequence(
                this.Delay(2.0f),
                this.Finish(() =>
                {
                    Hide();
                })
            );

            return true;
        }

        public override bool CustomHide()
        {
            // Unlike the other three nodes, the background's tweens are not stopped before this
            // exit sequence.
            background.Sequence(
                background.Delay(0.3f),
                background.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
            );

            // Stopping first ends the looping rotation and any unfinished entry tween, so the exit
            // fade does not compete with them.
            decoration1.StopTweens();

            decoration1.Sequence(
                decoration1.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
            );

            decoration2.StopTweens();
            decoration2.Spawn(
                decoration2.Sequence(
                    decoration2.Delay(0.2f),
                    decoration2.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                ),

                decoration2.Sequence(
                    decoration2.Delay(0.2f),
                    decoration2.Scale(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                )
            );

            currency.StopTweens();
            currency.Spawn(
                currency.Sequence(
                    currency.Delay(0.2f),
                    currency.Fade(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                ),

                currency.Sequence(
                    currency.Delay(0.2f),
                    currency.Scale(0.2f, 0.0f).SetEase(Ease.InElastic, 0.0f, 0.6f)
                )
            );

            // The 0.5 s wait is no shorter than any exit step's delay plus first argument
            // (background 0.3 + 0.2, the others 0.2 + 0.2). OnHide runs before Destroy.
            Sequence(
                this.Delay(0.5f),
                this.Finish(() =>
                {
                    OnHide();
                    Destroy();
                })
            );

            return true;
        }    
    }
}
