/*
 * Lays ground tiles every 5 units, up to 120 units ahead of the camera. Alternate tiles are
 * slightly darker, which gives stripes, and fog and background are set to a lighter version of the
 * palette. Once position reaches the race's track length, a single finish tile is placed and
 * normal tiles continue after it.
 */
using Telretor.Application.Entities;
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Plane: Components
    {
        /// <summary>
        /// Allows only one finish tile per run and is cleared by Reset.
        /// </summary>
        protected bool finish = false;
        protected bool direction;

        public override void Reset()
        {
            base.Reset();
            finish = false;
        }

        public override void Create()
        {
            if (State())
            {
                // The finish tile takes the place of one normal tile and still advances 5 units
                // and flips the stripe.
                if (!finish && position >= controller.race.GetTrackDistance())
                {
                    var planeFinish = (Telretor.Application.Entities.Element)controller.elements.plane.finish.Create();
                    Node_Rotation.SetRotation(planeFinish, 0, 0, 0);
                    Node_Position.SetPosition(planeFinish, 0, 0, position);
                    finish = true;
                }
                else
                {
                    var planeCurrent = (Telretor.Application.Entities.Element)controller.elements.plane.current.Create();
                    Node_Rotation.SetRotation(planeCurrent, 0, 0, 0);
                    Node_Position.SetPosition(planeCurrent, 0, 0, position);
                    // Example: a palette value of 0.4 gives 0.35 on every other tile and 0.9 for
                    // fog and background.
                    if (direction)
                        planeCurrent.SetVertexColor(Color.HSVToRGB(controller.environment.GetColorH(), controller.environment.GetColorS(), controller.environment.GetColorV() - 0.05f));
                    else
                        planeCurrent.SetVertexColor(Color.HSVToRGB(controller.environment.GetColorH(), controller.environment.GetColorS(), controller.environment.GetColorV()));
                    RenderSettings.fogColor = Color.HSVToRGB(controller.environment.GetColorH(), controller.environment.GetColorS(), controller.environment.GetColorV() + 0.5f);
                    controller.cameras.main.GetComponent<Camera>().backgroundColor = Color.HSVToRGB(controller.environment.GetColorH(), controller.environment.GetColorS(), controller.environment.GetColorV() + 0.5f);
                }
                position += 5;
                direction = !direction;
            }
        }

        public override bool State()
        {
            return active && position - controller.cameras.main.transform.position.z <= 120;
        }
    }
}
