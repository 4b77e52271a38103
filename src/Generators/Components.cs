/*
 * Base for track generators. position is the z where the next item goes, and State allows a spawn
 * only while that z is within the generator's distance ahead of the main camera.
 */
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Components : MonoBehaviour
    {
        [Header("Component references")]
        public Controller controller;

        [Header("Component settings")]
        public bool active;
        [HideInInspector]
        public double position;

        public virtual void Reset()
        {
            position = 0;
        }

        public virtual void Create()
        {

        }

        public virtual bool State()
        {
            return active && position - controller.cameras.main.transform.position.z <= controller.generator.distance;
        }
    }
}
