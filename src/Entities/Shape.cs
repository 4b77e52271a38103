/*
 * Obstacle element that repaints its masked vertices with the environment color each time it is
 * enabled. ShapeChi and ShapeShuzi replace that step.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Shape : Element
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
            SetVertexColor(controller.environment.GetColor());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
