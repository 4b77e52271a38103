/*
 * Central state machine and shared reference hub for the game's entities. Other entities reach the
 * cameras, control, counter, character, screens and pools through the fields here. OnStart seeds a
 * promotion timestamp if none is stored, then enters MENU and, if the promotion screen asks for
 * it, PROMOTION. ChangeState records the previous state and runs the entry handler, each of which
 * forwards to environment; every frame Update forwards to environment's per-state update. The
 * class also reports screen size, pointer position and orthographic camera bounds, and its nested
 * serializable classes group cameras, object pools, screens and popups.
 */
using UnityEngine;
using Telretor.Application.Entities;
using Telretor.Application.Popups;
using Telretor.Application.Screens;

namespace Telretor.Application
{
    /// <summary>
    /// Control and Achievement read controller.state, gameType, counter and character from this
    /// instance.
    /// </summary>
    public class Controller : Entity
    {
        [Header("Controller references")]
        public Cameras cameras;
        public Control control;
        public Counter counter;
        public Curvature curvature;
        public Race race;
        public Generator generator;
        public Environment environment;
        public Character character;
        public Elements elements;
        public Screens screens;
        public Popups popups;

        public RenderTexture shareRenderTexture;

        /// <summary>
        /// Control reads levelData.beginFly to allow flight without a fly charge.
        /// </summary>
        public LevelData levelData;

        [HideInInspector]
        public State state;
        [HideInInspector]
        public State previousState;

        [HideInInspector]
        public GameType gameType;

        [HideInInspector]
        public bool needShowMenu = true;

        protected override void OnStart()
        {
            base.OnStart();
            // Starting at NONE makes the first ChangeState(MENU) a real change, so its handler
            // runs.
            state = State.NONE;
            needShowMenu = true;
            // curDecoration starts as the decoration pool.
            elements.curDecoration = elements.decoration;
            // The state changes run in a Finish callback after a 0.01 Delay in the sequence;
            // screens.store.Reset at the end of the method is called directly, outside the
            // sequence.
            Sequence(this.Delay(0.01f), this.Finish(() => {
                // A stored 0 means no timestamp yet. It is seeded to now minus 24 hours plus 1
                // minute, that is 23 hours 59 minutes in the past.
                if (Storage.GetInt("promotion.time") == 0)
                {
                    Storage.SetInt("promotion.time", Times.Now() - Times.Hours(24) + Times.Minutes(1));
                    Storage.Save();
                }
                // MENU is entered first, so if PROMOTION opens next, previousState is MENU and going
                // back from the promotion returns to the menu.
                ChangeState(State.MENU);
                if (screens.promotion.State())
                {
                    ChangeState(State.PROMOTION);
                }
            }));
            screens.store.Reset();
        }
        private void OnMenu(int parameter)
        {
            environment.OnMenu();
        }
        private void OnGame(int parameter)
        {
            environment.OnGame();
        }
        private void OnFinish(int parameter)
        {
            // Parameter -1 marks a return through ChangeState(NONE), so no interstitial is shown;
            // otherwise environment.OnFinish waits for the ad callback and runs whatever bool it
            // receives.
            if (parameter != -1)
            {
                AdsManager.Instance.ShowInterstitial((bool state) =>
                {
                  
                    environment.OnFinish();
                });
            }
            else
            {
                environment.OnFinish();
            } 
        }
        private void OnRevive(int parameter)
        {
            environment.OnRevive();
        }
        private void OnStore(int parameter)
        {
            // Parameter 2 opens the item view through environment.OnItem; any other value,
            // including -1 on return, opens the store.
            if (parameter == 2)
            {
                environment.OnItem();
            }
            else
            {
                environment.OnStore();
            }
        }
        /// <summary>
        /// Protected virtual, unlike the other private handlers, so a subclass can override the
        /// promotion entry.
        /// </summary>
        protected virtual void OnPromotion(int parameter)
        {
            environment.OnPromotion();
        }
        public virtual Bounds GetCameraBounds()
        {
            // Example: orthographicSize 5 on a 1080 x 1920 screen gives height 10 and width 5.625.
            // The bounds are centered at the origin, not at the camera's position.
            float aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
            float height = cameras.main.GetComponent<Camera>().orthographicSize * 2f;
            Bounds bounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(height * aspect, height, 0f));
            return bounds;
        }
        public virtual Vector2 GetBoundsMax()
        {
            // With the example above this returns (2.8125, 5); GetBoundsMin returns the negatives.
            // Each call rebuilds the bounds twice.
            return new Vector2(GetCameraBounds().max.x, GetCameraBounds().max.y);
        }
        public virtual Vector2 GetBoundsMin()
        {
            return new Vector2(GetCameraBounds().min.x, GetCameraBounds().min.y);
        }
        public virtual float GetWidth()
        {
            return UnityEngine.Screen.width;
        }
        public virtual float GetHeight()
        {
            return UnityEngine.Screen.height;
        }
        public virtual Vector2 GetMousePosition()
        {
            // Pixel coordinates with the origin at the bottom-left; the z of Input.mousePosition
            // is dropped by the conversion to Vector2.
            return Input.mousePosition;
        }
        public virtual bool GetMouseState()
        {
            // True while the primary button or touch is held.
            return Input.GetMouseButton(0);
        }
        public virtual void Reset()
        {
            // Empties the pools listed in Elements.Clear.
            elements.Clear();
        }
        /// <summary>
        /// Passing NONE returns to previousState with parameter -1. Changing to the state that is
        /// already current does nothing and leaves previousState unchanged. Two returns in a row
        /// switch back and forth: MENU, then GAME, then back to MENU, then back to GAME.
        /// </summary>
        public virtual void ChangeState(State state = State.NONE, int parameter = 0)
        {
            // Right after the first transition previousState is NONE, so passing NONE then moves
            // state to NONE with no handler and sets previousState to the state just left.
            if (state == State.NONE)
            {
                state = previousState;
                parameter = -1;
            }
            if (this.state != state)
            {
                // previousState is updated before the handler runs, so the handler already sees the
                // state being left in previousState.
                previousState = this.state;
                this.state = state;
                // NONE has no case, so entering it runs no handler.
                switch (this.state)
                {
                    case State.MENU:
                        {
                            OnMenu(parameter);
                            break;
                        }
                    case State.GAME:
                        {
                            OnGame(parameter);
                            break;
                        }
                    case State.FINISH:
                        {
                            OnFinish(parameter);
                            break;
                        }
                    case State.REVIVE:
                        {
                            OnRevive(parameter);
                            break;
                        }
                    case State.STORE:
                        {
                            OnStore(parameter);
                            break;
                        }
                    case State.PROMOTION:
                        {
                            OnPromotion(parameter);
                            break;
                        }
                }
            }
        }
        private void UpdateMenu()
        {
            environment.UpdateMenu();
        }
        private void UpdateFinish()
        {
            environment.UpdateFinish();
        }
        private void UpdateGame()
        {
            environment.UpdateGame();
        }
        private void UpdateRevive()
        {
            environment.UpdateRevive();
        }
        protected virtual void UpdatePromotion()
        {
            environment.UpdatePromotion();
        }
        private void UpdateStates()
        {
            // STORE and NONE have no per-frame update, so nothing is forwarded to environment
            // while in them.
            switch (state)
            {
                case State.MENU:
                    {
                        UpdateMenu();
                        break;
                    }
                case State.GAME:
                    {
                        UpdateGame();
                        break;
                    }
                case State.FINISH:
                    {
                        UpdateFinish();
                        break;
                    }
                case State.REVIVE:
                    {
                        UpdateRevive();
                        break;
                    }
                case State.PROMOTION:
                    {
                        UpdatePromotion();
                        break;
                    }
            }
        }
        /// <summary>
        /// Unlike Control.Update, base.Update is not called here.
        /// </summary>
        protected override void Update()
        {
            UpdateStates();
        }

        public virtual void ShowMsg(string msg)
        {
            screens.msgUi.ShowMsg(msg);
        }

        public virtual void ShowRemoveAd() {
            screens.removeAdUi.OnShow();
        }

        /// <summary>
        /// The field is set before environment.ChangeGameType runs, so environment sees the new
        /// type.
        /// </summary>
        public virtual void ChangeGameType(GameType type)
        {
            gameType = type;
            environment.ChangeGameType();
        }

        public void AddCoinAni(int num)
        {
            screens.task.AddCoinAni(num);
        }

        /// <summary>
        /// main is the camera Control moves and rolls and GetCameraBounds measures; ui is a
        /// separate camera node.
        /// </summary>
        [System.Serializable]
        public class Cameras
        {
            public Node main;
            public Node ui;
        }
        /// <summary>
        /// Groups the object pools used for level content and effects.
        /// </summary>
        [System.Serializable]
        public class Elements
        {
            [System.Serializable]
            public class Plane
            {
                public Pool current;
                public Pool finish;
            }
            [System.Serializable]
            public class Ball
            {
                public Pool trail;
                public Pool info;

                public Pool destroyDecoration1;
                public Pool destroyDecoration2;
            }
            [System.Serializable]
            public class Coin
            {
                public Pool elements;
                public Pool destroyDecoration1;
            }
            [System.Serializable]
            public class Boost
            {
                public Pool elements;
                public Pool destroyDecoration1;
            }
            [System.Serializable]
            public class Figure
            {
                public Pool firegure10;
                public Pool firegure20;
                public Pool firegure21;
                public Pool firegure22;
                public Pool firegure30;
                public Pool firegure31;
                public Pool firegure32;
                public Pool firegure33;
                public Pool firegure40;
                public Pool firegure41;
                public Pool firegure42;
                public Pool firegure43;
                public Pool firegure44;
                public Pool firegure50;
                public Pool firegure51;
                public Pool firegure60;
                public Pool firegure61;
                public Pool firegure70;
                public Pool firegure71;
                public Pool firegure90;
                public Pool firegure91;
                public Pool firegure92;
                public Pool firegure93;
                public Pool firegure101;
                public Pool firegure102;
                public Pool firegure112;
                public Pool firegure122;

                public Pool m1Firegure10;
                public Pool m1Firegure21;
                public Pool m1Firegure22;
                public Pool m1Firegure23;
                public Pool m1Firegure31;
                public Pool m1Firegure32;
                public Pool m1Firegure51;
                public Pool m1Firegure52;
                public Pool m1Firegure53;

                public Pool m2Firegure10;
                public Pool m2Firegure11;
                public Pool m2Firegure12;
                public Pool m2Firegure13;
                public Pool m2Firegure20;
                public Pool m2Firegure21;
                public Pool m2Firegure30;
                public Pool m2Firegure31;
                public Pool m2Firegure50;
                public Pool m2Firegure51;
                public Pool m2Firegure52;
                public Pool m2Firegure53;
            }

            public Pool bot;
            public Pool trampoline;
            public Pool dust;
            public Pool currency;
            public Pool decoration;

            /// <summary>
            /// Hidden from the inspector and set to decoration in OnStart.
            /// </summary>
            [HideInInspector]
            public Pool curDecoration;
            public Pool events;

            public Pool mileSign;
            public Telretor.Entities.Text mileText;



            public Plane plane;
            public Ball ball;
            public Coin coin;
            public Boost boost;
            public Figure figure;

            /// <summary>
            /// Clears each pool in the nested Plane, Ball, Coin, Boost and Figure groups plus the
            /// top-level pools except currency and curDecoration; a new pool field is cleared only
            /// if it is added here.
            /// </summary>
            public void Clear()
            {
                bot.Clear();
                trampoline.Clear();
                dust.Clear();
                decoration.Clear();
                events.Clear();
                mileSign.Clear();
                plane.current.Clear();
                plane.finish.Clear();
                ball.trail.Clear();
                ball.info.Clear();
                ball.destroyDecoration1.Clear();
                ball.destroyDecoration2.Clear();
                coin.elements.Clear();
                coin.destroyDecoration1.Clear();
                boost.elements.Clear();
                boost.destroyDecoration1.Clear();
                figure.firegure10.Clear();
                figure.firegure20.Clear();
                figure.firegure21.Clear();
                figure.firegure22.Clear();
                figure.firegure30.Clear();
                figure.firegure31.Clear();
                figure.firegure32.Clear();
                figure.firegure33.Clear();
                figure.firegure40.Clear();
                figure.firegure41.Clear();
                figure.firegure42.Clear();
                figure.firegure43.Clear();
                figure.firegure44.Clear();
                figure.firegure50.Clear();
                figure.firegure51.Clear();
                figure.firegure60.Clear();
                figure.firegure61.Clear();
                figure.firegure70.Clear();
                figure.firegure71.Clear();
                figure.firegure90.Clear();
                figure.firegure91.Clear();
                figure.firegure92.Clear();
                figure.firegure93.Clear();
                figure.firegure101.Clear();
                figure.firegure102.Clear();
                figure.firegure112.Clear();
                figure.firegure122.Clear();
                figure.m1Firegure10.Clear();
                figure.m1Firegure21.Clear();
                figure.m1Firegure22.Clear();
                figure.m1Firegure23.Clear();
                figure.m1Firegure31.Clear();
                figure.m1Firegure32.Clear();
                figure.m1Firegure51.Clear();
                figure.m1Firegure52.Clear();
                figure.m1Firegure53.Clear();
                figure.m2Firegure10.Clear();
                figure.m2Firegure11.Clear();
                figure.m2Firegure12.Clear();
                figure.m2Firegure13.Clear();
                figure.m2Firegure20.Clear();
                figure.m2Firegure21.Clear();
                figure.m2Firegure30.Clear();
                figure.m2Firegure31.Clear();
                figure.m2Firegure50.Clear();
                figure.m2Firegure51.Clear();
                figure.m2Firegure52.Clear();
                figure.m2Firegure53.Clear();
            }
        }
        /// <summary>
        /// Screen objects the controller and other entities call into, such as game.StartFly from
        /// Control and task.AddCoinAni.
        /// </summary>
        [System.Serializable]
        public class Screens
        {
            public Menu menu;
            public Game game;
            public Finish finish;
            public Revive revive;
            public Store store;
            public Task task;
            public Telretor.Application.Screens.Msg msgUi;
            public Telretor.Application.Screens.RemoveAd removeAdUi;
            public Telretor.Application.Screens.Promotion promotion;
        }
        [System.Serializable]
        public class Popups
        {
            public More more;
            public CurrencyPromotion promotion;
            public CurrencyPresent present;
        }
        /// <summary>
        /// NONE doubles as the argument for returning to previousState in ChangeState.
        /// </summary>
        public enum State
        {
            NONE,
            MENU,
            GAME,
            FINISH,
            REVIVE,
            STORE,
            PROMOTION
        }
        /// <summary>
        /// Achievement counts and caps coins only in NORMAL; Control logs a different analytics
        /// event for ENDLESS.
        /// </summary>
        public enum GameType
        {
            NORMAL,
            ENDLESS
        }
    }
}
