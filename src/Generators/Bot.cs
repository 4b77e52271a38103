/*
 * Spawns bot racers ahead of the camera. In the menu it lines them up alternately left and right
 * at a fixed spacing. During play it scatters them across the track until the race's created count
 * reaches its total.
 */
using Telretor.Application.Entities;
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Bot : Components
    {
        [Header("Component settings")]
        public float startPositionPadding;

        [Space]
        public float startBallsPadding;
        public float startBallsPosition;

        /// <summary>
        /// Flipped after each menu bot so that sides alternate.
        /// </summary>
        protected bool direction;

        public override void Reset()
        {
            base.Reset();
            position = startPositionPadding;
        }

        public override void Create()
        {
            if (State())
            {
                switch (controller.state)
                {
                    case Controller.State.MENU:
                        // Inside this class, Bot names the generator, so the entity type has to be
                        // fully qualified.
                        var bot = (Telretor.Application.Entities.Bot)controller.elements.bot.Create();
                        Node_Position.SetPosition(bot, direction ? startBallsPosition : -startBallsPosition, 0.5, position);
                        bot.OnActive();
                        direction = !direction;
                        position += startBallsPadding;
                        break;
                    case Controller.State.GAME:
                    case Controller.State.FINISH:
                    case Controller.State.REVIVE:
                        // Counts down from Math.Random(1, 2) to 0 inclusive, so it makes one more
                        // pass than its start value. Each pass advances 20 units, even when the
                        // race is full and no bot is made.
                        for (int i = Math.Random(1, 2); i >= 0; i--)
                        {
                            if (controller.race.GetCreate() < controller.race.GetCount())
                            {
                                var bt = (Telretor.Application.Entities.Bot)controller.elements.bot.Create();
                                Node_Position.SetPosition(bt, Math.Random(-4.5, 4.5), 0.5, position);
                                bt.OnActive();
                            }
                            position += 20;
                        }
                        break;
                }
            }
        }

        public override bool State()
        {
            // Unlike the base test, this uses a fixed 120 unit look-ahead and stops once the race
            // has created all its bots.
            return active && position - controller.cameras.main.transform.position.z <= 120 && controller.race.GetCreate() < controller.race.GetCount();
        }
    }
}
