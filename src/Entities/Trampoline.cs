/*
 * Element that, like Shape, repaints its masked vertices with the environment color on enable.
 * Element routes TRAMPOLINE collisions to a dedicated hook.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Trampoline : Element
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
