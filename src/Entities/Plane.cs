/*
 * Ground tile element with no behaviour of its own. Its placement and vertex coloring come from
 * the Plane generator, which calls SetVertexColor on it.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Plane : Element
    {
        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
