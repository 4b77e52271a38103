/*
 * Turns pointer input into sideways steering of the character, camera follow and a swipe-up
 * flight. In MENU a press above the bottom 200 pixels logs an analytics event and switches the
 * game to GAME; in GAME a press records where and when the touch began. While a pointer moves,
 * OnPointerUpdate works out a target x from the finger's offset from screen center and the
 * per-frame step toward it. Update then moves the character by that step each frame, limits its x
 * and places and rolls the main camera from it. OnPointerUp releases the drag and treats a short,
 * mostly vertical upward swipe as a request to fly.
 */
using Telretor.Application.Entities;
using UnityEngine;

namespace Telretor.Application
{
    public class Control : Entity
    {
        #region 填写字段
        /// <summary>
        /// scale converts the finger's horizontal pixel offset into world units; factor is how many
        /// frames a move toward the target takes, since step = |destination| / factor.
        /// </summary>
        [Header("Control settings")]
        public float scale;
        public float factor;

        [Space]
        // X轴移动的最小值，右移
        public float cameraPositionRangeMinX;
        public float cameraPositionRangeMaxX;
        // Y轴移动的最小值
        public float cameraPositionRangeMinY;
        public float cameraPositionRangeMaxY;


        /// <summary>
        /// Camera roll angle per unit of character x.
        /// </summary>
        public float cameraRotationFactor;
        /// <summary>
        /// Camera x is the limited character x times this factor, then limited to the camera x
        /// range.
        /// </summary>
        public float cameraPositionFactorX;
        /// <summary>
        /// Base camera height; Update adds half of (character y - 0.5) before limiting it to the
        /// camera y range.
        /// </summary>
        public float cameraPositionFactorY;
        #endregion

        /// <summary>
        /// True while the character is still stepping toward the target; Update clears it once
        /// destination reaches or passes zero.
        /// </summary>
        protected bool state;

        /// <summary>
        /// Set on the first pointer update of a drag and cleared on pointer up or MENU; while
        /// false, Update neither moves the character nor the camera.
        /// </summary>
        protected bool bind;
        /// <summary>
        /// True when destination is negative, meaning the target lies to the right and x must
        /// increase.
        /// </summary>
        protected bool direction;
        protected Vector2 start;
        protected Vector2 finish;
        protected Vector2 current;
        protected float step;
        /// <summary>
        /// Anchor set once per drag so that the first pointer update targets the character's
        /// current x and it does not jump.
        /// </summary>
        protected float position;
        protected float destination;
        /// <summary>
        /// Time.fixedTime at pointer down in GAME, used with startFingerPos to detect a swipe on
        /// pointer up.
        /// </summary>
        protected float startTouchTime;
        protected Vector2 startFingerPos;

        protected override void OnCreate()
        {
            base.OnCreate();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        public virtual void OnPointerDown()
        {
            switch (controller.state)
            {
                case Controller.State.MENU:
                    {
                        // Input.mousePosition counts y from the bottom of the screen, so taps in
                        // the lowest 200 pixels do not start a game.
                        if (controller.GetMousePosition().y >= 200.0)
                        {
                            if (controller.gameType == Controller.GameType.ENDLESS)
                            {
                                AdsManager.Instance.UmEvent("Endless", "endless");
                            }
                            else
                            {
                                AdsManager.Instance.UmEvent("Normal", controller.counter.values.track.current.ToString());
                            }
                            
                            // Parameter 0 is not -1, so Controller treats this as a fresh entry
                            // into GAME.
                            controller.ChangeState(Controller.State.GAME, 0);
                        }
                        return;
                    }
                case Controller.State.FINISH:
                    {
                        return;
                    }
                case Controller.State.GAME:
                    {
                        startFingerPos = controller.GetMousePosition();
                        startTouchTime = Time.fixedTime;
                        return;
                    }
                default:
                    {
                        return;
                    }
            }
        }
        public virtual void OnPointerUp()
        {
            // Clearing bind stops Update from moving the character and makes the next drag
            // re-anchor position.
            bind = false;
            if (controller.state == Controller.State.GAME)
            {
                //控制炫酷飞行
                float intervalTime = Time.fixedTime;
                // A swipe counts only if released within 0.7 seconds, moved more than 200 pixels
                // vertically, moved more vertically than horizontally, and moved upward.
                if ((intervalTime - startTouchTime) < 0.7f)
                {
                    Vector2 endPos = controller.GetMousePosition();
                    float xd = Mathf.Abs(endPos.x - startFingerPos.x);
                    float yd = Mathf.Abs(endPos.y - startFingerPos.y);
                    if (yd > 200.0)
                    {
                        if (yd > xd)
                        {
                            if (endPos.y - startFingerPos.y > 0)
                            {
                                Debug.Log("=======沿着Y轴正方向移动=====");
                                if(controller.character.states.create)
                                {
                                    // Flying starts when the counter allows it and the character
                                    // is not already flying; otherwise, if levelData.beginFly is
                                    // set, it starts anyway, skipping both checks but still
                                    // calling UseFly.
                                    if (controller.counter.CanUseFly() && !controller.character.IsInFly())
                                    {
                                        controller.counter.UseFly();
                                        controller.character.StartFly();
                                        controller.screens.game.StartFly();
                                    }
                                    else if(controller.levelData.beginFly)
                                    {
                                        controller.counter.UseFly();
                                        controller.character.StartFly();
                                        controller.screens.game.StartFly();
                                    }
                                }     
                               
                            }
                        }
                    }
                }
               

            }
        }
        public virtual void OnPointerMove()
        {
            OnPointerUpdate();
        }
        public virtual void OnPointerUpdate()
        {
            Controller.State state = controller.state;
            if (state != Controller.State.GAME)
            {
                return;
            }
            if (controller.character.states.create)
            {
                if (!bind)
                {
                    // Example: character x 1, screen width 1080, scale 100, finger x 740 gives an
                    // offset of 2 and position -1, so current.x below is 1 and destination starts
                    // at 0.
                    position = controller.character.transform.position.x - (controller.GetMousePosition().x - controller.GetWidth() / 2f) / scale;
                }
                this.state = true;
                bind = true;
                current.x = position + (controller.GetMousePosition().x - controller.GetWidth() / 2f) / scale;
                current.y = 0f;
                start = controller.character.transform.position;
                // Continuing the example, moving the finger to x 840 makes current.x 2 and
                // destination -1, so direction is true; with factor 10 the step is 0.1, reaching
                // the target in ten frames.
                destination = start.x - current.x;
                direction = (destination < 0f);
                step = System.Math.Abs(destination) / factor;
            }
        }
        public virtual void OnMenu()
        {
            bind = false;
        }
        /// <summary>
        /// Reset is empty here.
        /// </summary>
        public virtual void OnGame()
        {
            Reset();
        }
        public virtual void OnFinish()
        {
        }
        public virtual void OnRevive()
        {
        }
        public virtual void Reset()
        {
        }
        protected override void Update()
        {
            base.Update();
            // Nothing moves until the character has been created and a drag is bound.
            if (!controller.character.states.create || !bind)
            {
                return;
            }
            float x = controller.character.transform.position.x;
            if (state)
            {
                if (direction)
                {
                    // destination and x change by the same step, so destination tracks the
                    // distance still to go; the last step can overshoot the target by less than
                    // one step.
                    destination += step;
                    x += step;
                    if (destination >= 0f)
                    {
                        state = false;
                        start = current;
                    }
                }
                else
                {
                    destination -= step;
                    x -= step;
                    if (destination <= 0f)
                    {
                        state = false;
                        start = current;
                    }
                }
            }
            // The character's x is passed through Math.Range with -4.5 and 4.5, and the camera
            // uses the same bounded x. Example: x 2 with cameraPositionFactorX 0.5 gives camera x
            // 1 before the camera range limit.
            controller.character.SetPosition(Math.Range(x, -4.5, 4.5), controller.character.GetPositionY(), controller.character.GetPositionZ());
            controller.cameras.main.SetPosition(
                Math.Range(Math.Range(x, -4.5, 4.5) * cameraPositionFactorX, cameraPositionRangeMinX, cameraPositionRangeMaxX),
                Math.Range(cameraPositionFactorY + (controller.character.GetPositionY() - 0.5) / 2.0, cameraPositionRangeMinY, cameraPositionRangeMaxY),
                controller.cameras.main.GetPositionZ());
            // Roll grows with the bounded x, so with cameraRotationFactor 2 and x 2 the camera's z
            // rotation is 4.
            controller.cameras.main.SetRotation(controller.cameras.main.GetRotationX(), controller.cameras.main.GetRotationY(), Math.Range(x, -4.5, 4.5) * cameraRotationFactor);
        }
    }
}
