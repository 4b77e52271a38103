using UnityEngine;

namespace Telretor.Application
{
    /// <summary>
    /// The fly tutorial. It runs in the races played until the tutorial step has been passed once;
    /// Game.UseFly passes it through Counter.IncTutorial.
    /// </summary>
    public class LevelData : Entities.Entity
    {
        /// <summary>
        /// Set in OnMenu, because the game screen reads it before OnGame runs.
        /// </summary>
        [HideInInspector]
        public bool inTutorial;
        /// <summary>
        /// Lets the tutorial flight start without a fly charge; Game.UseFly clears it.
        /// </summary>
        [HideInInspector]
        public bool beginFly;

        public virtual void OnMenu()
        {
            inTutorial = Storage.GetInt("counter.tutorial") == 0;
            beginFly = inTutorial;
            // The menu starts at normal speed; Game.OnHide already ends a tutorial's half speed.
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Runs again after a revive, so the tutorial comes back until its flight has been made.
        /// </summary>
        public virtual void OnGame()
        {
            if (beginFly)
            {
                controller.screens.game.ShowTutorialFly();
            }
        }
    }
}
