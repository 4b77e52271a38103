/*
 * Runs the home screen. It shows an opening fade of a covering background and an optional
 * staggered entrance of the title, bottom bar and four buttons. It also handles the normal/endless
 * mode tabs, the sound toggle, and links to rating, leaderboard, more games, shop and Facebook.
 * Each button handler calls AdsManager or the controller and then reports a homepage_click event
 * with its own code. CustomShow ends by syncing the sound sprite and mode tabs, and OnPlay,
 * OnEndless and OnSound resync them after they change state.
 */
using DG.Tweening;
using Telretor.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Telretor.Application.Screens
{
    public class Menu : global::Telretor.Application.Screens.Screen
    {
        [Header("Menu references")]
        public Buttons buttons;
        [Space]
        public Sprite spriteButtonSoundEnabled;
        public Sprite spriteButtonSoundDisabled;
        [Space]
        public Node normalLine;
        public Node endlessLine;
        [Space]
        public global::Telretor.Entities.Text txtNormal;
        public global::Telretor.Entities.Text txtEndless;
        [Space]
        public Color selColor;
        public Color unSelColor;
        
        /// <summary>
        /// other is created only when controller.needShowMenu is set. CustomHide checks
        /// other.states.create to decide whether to animate the title and bottom bar out.
        /// </summary>
        public Node background;
        public Node other;
        public Node title;
        public Node buttom;

        [System.Serializable] public struct Buttons
        {
            public global::Telretor.Entities.Button btnShop;
            public global::Telretor.Entities.Button btnFacebook;
            public global::Telretor.Entities.Button btnPraise;
            public global::Telretor.Entities.Button btnSound;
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
            background.Create();
            Node_Color.SetFade(background, 1);
            // The cover stays opaque for 0.5 s, then fades to transparent in 0.2 s.
            background.Sequence(Tweener_Delay.Delay(background, 0.5), Tweener_Color.Fade(background, 0.2, 0));
            if (controller.needShowMenu)
            {
                other.Create();
                // The entrance elements are reset first: the title goes to y 479 at full opacity,
                // the bottom bar is pushed down to y -300, and each button goes to scale 0.
                Node_Position.SetPosition(title, -4f, 479);
                Node_Color.SetFade(title, 1);
                Node_Position.SetPosition(buttom, -4f, -300);
                Node_Scale.SetScale(buttons.btnShop, 0);
                Node_Scale.SetScale(buttons.btnFacebook, 0);
                Node_Scale.SetScale(buttons.btnPraise, 0);
                Node_Scale.SetScale(buttons.btnSound, 0);
                // After 0.5 s the bottom bar slides to y 0 in 0.3 s. The buttons then pop in one
                // by one after delays of 0.3, 0.4, 0.5 and 0.6 s, each growing over 0.2 s.
                Sequence(Tweener_Delay.Delay(this, 0.5), Tweener_Misc.Finish(this, delegate()
                {
                    buttom.Sequence(Tweener_Move.Move(buttom, 0.3, 0, 0, 0));
                    buttons.btnShop.Sequence(Tweener_Delay.Delay(buttons.btnShop, 0.3), Tweener_Scale.Scale(buttons.btnShop, 0.2, 1));
                    buttons.btnFacebook.Sequence(Tweener_Delay.Delay(buttons.btnFacebook, 0.4), Tweener_Scale.Scale(buttons.btnFacebook, 0.2, 1));
                    buttons.btnPraise.Sequence(Tweener_Delay.Delay(buttons.btnPraise, 0.5), Tweener_Scale.Scale(buttons.btnPraise, 0.2, 1));
                    buttons.btnSound.Sequence(Tweener_Delay.Delay(buttons.btnSound, 0.6), Tweener_Scale.Scale(buttons.btnSound, 0.2, 1));
                }));
            }
            else
            {
                other.Destroy();
            }
            AdsManager.Instance.HideBanner();
            AdsManager.Instance.ReportEvent("homepage_show", string.Empty, string.Empty);
            UpdateButtonsStates();
            UpdateGameType();
            // Returns false like the base Screen's CustomShow, whereas CustomHide here returns
            // true.
            return false;
        }

        public override bool CustomHide()
        {
            
            // The exit animation runs only when the entrance elements exist: the title fades over
            // 0.5 s and the bottom bar slides down to -320. The screen is destroyed after 0.5 s
            // either way.
            if (other.states.create)
            {
                Tweener_Color.Fade(title, 0.5, 0);
                Tweener_Move.Move(buttom, 0.3, 0, -320, 0);
            }
            Sequence(Tweener_Delay.Delay(this, 0.5), Tweener_Misc.Finish(this, delegate()
            {
                OnHide();
                Destroy();
            }));
            return true;
        }
        public virtual void OnRate()
        {
            AdsManager.Instance.Rate();
            AdsManager.Instance.ReportEvent("homepage_click", "2", string.Empty);
        }
        public virtual void OnTop()
        {
            AdsManager.Instance.ShowLeaderboard();
            AdsManager.Instance.ReportEvent("homepage_click", "6", string.Empty);
        }
        public virtual void OnMore()
        {
            AdsManager.Instance.ShowMoreGame();
            AdsManager.Instance.ReportEvent("homepage_click", "3", string.Empty);
        }

        public virtual void OnPlay()
        {
            // Both mode handlers set the game type on the controller and then redraw the tabs.
            // Only this normal-mode handler also calls curvature.OnMenu.
            controller.ChangeGameType(Controller.GameType.NORMAL);
            AdsManager.Instance.ReportEvent("homepage_click", "1", string.Empty);
            UpdateGameType();
            controller.curvature.OnMenu();
        }

        public virtual void OnEndless()
        {
            controller.ChangeGameType(Controller.GameType.ENDLESS);
            AdsManager.Instance.ReportEvent("homepage_click", "8", string.Empty);
            UpdateGameType();
        }
        public virtual void OnShop()
        {
            controller.ChangeState(Controller.State.STORE);
            AdsManager.Instance.ReportEvent("homepage_click", "5", string.Empty);
        }
        public virtual void OnSound()
        {
            // Music is made to follow the sound toggle. After Sound flips, Music is flipped only
            // if it differs, so turning sound off with music on turns music off too, and turning
            // sound on with music off turns it on.
            Sound.ChangeState();
            if (Sound.state == Sound.State.ENABLED && Music.state != Music.State.ENABLED)
            {
                Music.ChangeState();
            }
            if (Sound.state == Sound.State.DISABLED && Music.state != Music.State.DISABLED)
            {
                Music.ChangeState();
            }
            UpdateButtonsStates();
            AdsManager.Instance.ReportEvent("homepage_click", "4", string.Empty);
        }
        public virtual void OnFacebook()
        {
            AdsManager.Instance.OpenFacebook();
            AdsManager.Instance.ReportEvent("homepage_click", "7", string.Empty);
        }

        public void UpdateButtonsStates()
        {
            // Only the two named states change the sprite; any other Sound.state leaves it as it
            // was.
            switch (Sound.state)
            {
                case Sound.State.ENABLED:
                    Node_Misc.ChangeSprite(buttons.btnSound, spriteButtonSoundEnabled);
                    break;
                case Sound.State.DISABLED:
                    Node_Misc.ChangeSprite(buttons.btnSound, spriteButtonSoundDisabled);
                    break;
            }
        }

        /// <summary>
        /// The selected mode gets its underline and selColor, and the other loses its underline and
        /// takes unSelColor. Any type other than ENDLESS is drawn as normal.
        /// </summary>
        public void UpdateGameType()
        {
            if (controller.gameType == Controller.GameType.ENDLESS)
            {
                normalLine.Destroy();
                endlessLine.Create();
                Node_Color.SetColor(txtEndless, selColor);
                Node_Color.SetColor(txtNormal, unSelColor);
            }
            else
            {
                normalLine.Create();
                endlessLine.Destroy();
                Node_Color.SetColor(txtEndless, unSelColor);
                Node_Color.SetColor(txtNormal, selColor);
                
            }
        }
    }
}
