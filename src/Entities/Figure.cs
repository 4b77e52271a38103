/*
 * Composite obstacle that is created together with its child nodes and placed by the scenario
 * generators. Scenario.GetFigureByPosition matches its positions ranges against a requested
 * position. Scenario1 uses space as the z offset and as half the step between figures.
 */
using System.Collections.Generic;
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Figure : Element
    {
        [Header("Figure positions")]
        public List<Position> positions;

        [Header("Figure settings")]
        public bool trampoline;
        
        [Space]
        public int index;
        public int space;

        [Space]
        [HideInInspector]
        public bool animationDirection;

        [System.Serializable]
        public struct Position
        {
            public float min;
            public float max;
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Each direct child must carry a Node component, or GetComponent returns null and the
            // Create call throws.
            foreach (Transform t in transform)
                t.GetComponent<Node>().Create(true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnActive()
        {
            base.OnActive();
        }

        protected override void Update()
        {
            base.Update();
            // Runs after Element's 100 unit check, so a figure is removed once it is 5 units
            // behind the camera.
            if (transform.position.z < controller.cameras.main.transform.position.z - 5)
                this.Destroy(true);
        }
    }
}
