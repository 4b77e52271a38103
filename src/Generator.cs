using System.Collections.Generic;
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application
{
    /// <summary>
    /// Runs the track components (tiles, bots, boosts, coins, scenery, dust and the scenarios)
    /// every frame of the menu, game, finish and revive states.
    /// </summary>
    public class Generator : Entities.Entity
    {
        [Header("Generator references")]
        public List<Components> components;

        /// <summary>
        /// How far ahead of the camera the components spawn. Bots are placed up to 120 ahead
        /// and removed beyond this, so it must be at least 120.
        /// </summary>
        [Header("Generator settings")]
        public float distance = 120;

        /// <summary>
        /// Empties every pool, starts every component again from the track start and puts the
        /// character back at the start line.
        /// </summary>
        public virtual void OnMenu()
        {
            controller.Reset();
            foreach (Components component in components)
            {
                // Scenarious continues from its position, so a new track sets it to 0 first.
                component.position = 0;
                component.Reset();
            }
            // A character still alive is created again with Create(true), which runs its OnCreate
            // again; Destroy is never called, since it starts the game-over flow.
            Node character = controller.character.Create(controller.character.states.create);
            Node_Position.SetPosition(character, 0, 0.5, 10);
            Node_Physics.SetVelocity(character, 0, 0, 0);
        }

        public virtual void UpdateMenu()
        {
            UpdateComponents();
        }

        public virtual void UpdateGame()
        {
            UpdateComponents();
        }

        public virtual void UpdateFinish()
        {
            UpdateComponents();
        }

        public virtual void UpdateRevive()
        {
            UpdateComponents();
        }

        protected virtual void UpdateComponents()
        {
            foreach (Components component in components)
            {
                component.Create();
            }
        }
    }
}
