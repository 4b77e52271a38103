/*
 * Spawns boost pickups ahead of the camera, starting at the generator's spawn distance and
 * skipping spots crowded by shapes.
 */
using Telretor.Application.Entities;
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Boost : Components
    {
        public override void Reset()
        {
            base.Reset();
            position = controller.generator.distance;
        }

        public override void Create()
        {
            if (State())
            {
                float x = Math.Random(-4d, 4d);
                float y = 0.1f, z = (float)position;
                // CheckBox takes half extents, so this tests a 6 unit cube on the SHAPE layer,
                // triggers included. A blocked spot moves on 10 units and retries on the next
                // call, while a placed boost pushes the next one 50 units on.
                if (!Physics.CheckBox(new Vector3(x, y, z), new Vector3(3, 3, 3), Quaternion.identity, LayerMask.GetMask("SHAPE"), QueryTriggerInteraction.Collide))
                {
                    Node_Position.SetPosition(controller.elements.boost.elements.Create(), x, y, z);
                    position += 50;
                }
                else
                    position += 10;
            }
        }

        public override bool State()
        {
            // Uses a 120 unit look-ahead and stops within 100 units of the track end. With a 1000
            // unit track, position 905 returns false.
            return active && position - controller.cameras.main.transform.position.z <= 120 && position < controller.race.GetTrackDistance() - 100;
        }
    }
}
