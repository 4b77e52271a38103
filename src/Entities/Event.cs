/*
 * Trigger marker element whose Type marks it as a scenario start or finish. Other elements receive
 * it through their EVENT trigger hook.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Event : Element
    {
        /// <summary>
        /// Hidden in the Inspector, so it is set from code. It defaults to NONE, the enum's first
        /// member.
        /// </summary>
        [HideInInspector]
        public Type type;

        public enum Type
        {
            NONE,
            SCENARIO_1_START,
            SCENARIO_1_FINISH,
            SCENARIO_2_START,
            SCENARIO_2_FINISH,
            SCENARIO_3_START,
            SCENARIO_3_FINISH,
            SCENARIO_4_START,
            SCENARIO_4_FINISH,
            SCENARIO_5_START,
            SCENARIO_5_FINISH,
        }
    }
}
