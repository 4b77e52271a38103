/*
 * Shows a text message on an overlay screen, creating the screen on first use and resetting its
 * background scale each time.
 */
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class Msg : global::Telretor.Application.Screens.Screen
    {
        public global::Telretor.Entities.Text txtMsg;
        public Node imgBg;

        public Msg()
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
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public void Hide()
        {
            base.Hide(null);
        }

        private int x;

        /// <summary>
        /// If the screen is not created and no "tween.show" tween is running, CustomShow is tried
        /// first. Msg does not override it, so the base returns false and Create runs. The
        /// background is reset to scale 1 before Show, and the text is set last.
        /// </summary>
        public void ShowMsg(string msg)
        {
            if (!states.create)
            {
                if (GetTween("tween.show") == null)
                {
                    if (!CustomShow())
                    {
                        Create();
                    }
                }
            }
            Node_Scale.SetScale(imgBg, 1);
            Show();
            txtMsg.SetText(msg);
            
        }
    }
}
