/*
 * Element that tints its material with the environment's current color each time it is enabled.
 * Reading Renderer.material gives each instance its own material, so re-enabled instances follow
 * the shifting hue.
 */
using Telretor.Application.Generators;
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class LuPai : Element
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
            GetComponent<Renderer>().material.color = controller.environment.GetColor();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
