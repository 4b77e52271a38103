/*
 * A remove-ads dialog that freezes the game while open. OnShow saves Time.timeScale and sets it to
 * 0, and OnHide, also reached through OnClose, puts the saved value back. Opened at 0.5, for
 * example, it restores 0.5, not 1.
 */
using UnityEngine;
using Telretor.Entities;
using Telretor.Screens;

namespace Telretor.Application.Screens
{
    public class RemoveAd : global::Telretor.Application.Screens.Screen
    {
        private float oldTimeScale = 1.0f;
        public RemoveAd()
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
            if (!states.create)
            {
                Create();
            }
            // Saved before the freeze so that OnHide restores the previous speed rather than 0.
            oldTimeScale = Time.timeScale;
            base.OnShow();
            Time.timeScale = 0.0f;
            Show();
        }
        public override void OnHide()
        {
            base.OnHide();
            Hide();
            Time.timeScale = oldTimeScale;
        }
        /// <summary>
        /// If the remove-ad entitlement is already held, the message is shown and
        /// AdsManager.BuyRemoveAd is called. Otherwise the request goes to
        /// PurchaseManager.OnBuyCoins with 3.
        /// </summary>
        public void OnRemoveAd()
        {
            if (AdsManager.Instance.HasRemoveAd())
            {
                controller.ShowMsg(I18NManager.Instance.GetValue("Already purchased!"));
                AdsManager.Instance.BuyRemoveAd();
            }
            else
            {
                PurchaseManager.GetInstance().OnBuyCoins(3);
            }
        }

        public void OnClose()
        {
            OnHide();
        }

        public void OnRestore()
        {
            PurchaseManager.GetInstance().OnRestore();
        }
    }
}
