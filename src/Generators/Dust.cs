/*
 * Scatters groups of dust ahead of the camera, starting 10 units beyond the generator distance.
 * Group size comes from the configured range and step length from stepMin and stepMax.
 */
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Dust : Components
    {
        [Header("Component settings")]
        public int countMin;
        public int countMax;

        [Space]
        public float positionMinX;
        public float positionMaxX;

        public float positionMinY;
        public float positionMaxY;

        [Space]
        public int stepMin;
        public int stepMax;

        public override void Reset()
        {
            base.Reset();
            position = controller.generator.distance + 10f;
        }

        public override void Create()
        {
            if (State())
            {
                // The rolled count is doubled whenever the character's GetBoost() is above zero.
                for (int i = Math.Random(countMin, countMax) * (controller.character.GetBoost() > 0 ? 2 : 1); i > 0; i--)
                {
                    var dust = controller.elements.dust.Create();
                    // The x offset is rolled in the configured range, then a 50 percent roll puts
                    // it on the left or the right.
                    Node_Position.SetPosition(dust, Math.Random(positionMinX, positionMaxX) * (Math.Probably(50) ? 1 : -1), Math.Random(positionMinY, positionMaxY), position);
                    // The trail is cleared after the dust has been moved into place.
                    Node_Trail.ClearTrail(dust);
                }
                position += Math.Random(stepMin, stepMax);
            }
        }
    }
}
