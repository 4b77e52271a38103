using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Application.Generators
{
    /// <summary>
    /// Runs one scenario of its list at a time. When that scenario's block ends, it hands over at
    /// position to the next one in the list. Where scenario n of the list starts and ends, an
    /// event of type SCENARIO_n_START or SCENARIO_n_FINISH is placed.
    /// </summary>
    public class Scenarious : Components
    {
        [Header("Scenarious references")]
        public List<Scenario> scenarios;

        protected int index;

        /// <summary>
        /// Position 0 is a new track, which starts with the first scenario. Otherwise the running
        /// scenario has just ended at position.
        /// </summary>
        public override void Reset()
        {
            if (position > 0)
            {
                CreateEvent(Entities.Event.Type.SCENARIO_1_FINISH, position);
                index = (index + 1) % scenarios.Count;
            }
            else
            {
                index = 0;
            }
            scenarios[index].Reset();
            CreateEvent(Entities.Event.Type.SCENARIO_1_START, scenarios[index].position);
        }

        /// <summary>
        /// No figure is laid past the track distance, where the finish tile lies.
        /// </summary>
        public override void Create()
        {
            if (scenarios[index].position < controller.race.GetTrackDistance())
            {
                scenarios[index].Create();
            }
        }

        /// <summary>
        /// Places the event of the running scenario; type is the event of the first scenario. The
        /// event types cover the first five scenarios of the list only.
        /// </summary>
        protected virtual void CreateEvent(Entities.Event.Type type, double z)
        {
            if (index < 5)
            {
                var e = (Entities.Event)controller.elements.events.Create();
                e.type = type + index * 2;
                Node_Position.SetPosition(e, 0, 0, z);
            }
        }
    }
}
