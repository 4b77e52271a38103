/*
 * Shape variant with an empty OnEnable that does not call base, so neither Shape's vertex recolor
 * nor Node's enable logic runs.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class ShapeChi : Shape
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
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
