/*
 * Places coins at random x along the track, starting from 0 and using the base look-ahead.
 */
using Telretor.Application.Entities;
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class CoinsGen: Components
    {
        public override void Reset()
        {
            base.Reset();
        }

        public override void Create()
        {
            if (State())
            {
                float x = Math.Random(-4d, 4d);
                float y = 0f, z = (float)position;
                // Uses the same crowding test as Boost, a 6 unit cube on the SHAPE layer. A
                // blocked spot advances 10 units and a placed coin 50.
                if (!Physics.CheckBox(new Vector3(x, y, z), new Vector3(3, 3, 3), Quaternion.identity, LayerMask.GetMask("SHAPE"), QueryTriggerInteraction.Collide))
                {
                    Node_Position.SetPosition(controller.elements.coin.elements.Create(), x, y, z);
                    position += 50;
                }
                else
                    position += 10;
            }
        }
    }
}
