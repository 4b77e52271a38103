/*
 * Shape variant that, on enable, tints its whole material with the environment color instead of
 * recoloring vertices, and does not call base.OnEnable.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class ShapeShuzi : Shape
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
            GetComponent<Renderer>().material.color = controller.environment.GetColor();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
