/*
 * Lines both sides of the track with items from the current decoration pool, one per side at each
 * step.
 */
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Decoration : Components
    {
        public override void Reset()
        {
            base.Reset();
        }

        public override void Create()
        {
            if (State())
            {
                for (int i = 0; i < 2; i++)
                {
                    var decoration = controller.elements.curDecoration.Create();
                    Node_Scale.SetScale(decoration, 1, Math.Random(0.1f, 2f), 1);
                    // The first item goes at x 10 to 15 and the second is mirrored to the negative
                    // side. y is fixed at -4, and height is scaled by 0.1 to 2. Steps are 20 to 40
                    // units.
                    Node_Position.SetPosition(decoration, Math.Random(10d, 15d) * (i == 0 ? 1 : -1), -4, position);
                }
                position += Math.Random(20d, 40d);
            }
        }
    }
}
