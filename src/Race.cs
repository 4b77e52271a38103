/*
 * Keeps per-race bookkeeping. OnMenu derives the track number, racer count and finish distance
 * from saved progress and the game mode. Ball callbacks adjust the create and destroy counters,
 * and the update methods rank the player and nearby bots by z position and push each one a place.
 * AddTutorialDistance extends the distance, but OnMenu recomputes it from scratch.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Telretor.Popups;
using Telretor.Application.UI;
using Telretor.Application.Entities;

namespace Telretor.Application
{
    public class Race : Telretor.Application.Entities.Entity
    {
        #region Fields

        protected int track;
        protected int count;
        protected int create;
        protected int destroy;
        protected int distance;

        /// <summary>
        /// Call counter that throttles UpdateGame; it is reset to 0 by OnMenu and after each
        /// ranking pass.
        /// </summary>
        private int updateInv = 0;

        protected List<Ball> elements = new List<Ball>();

        #endregion

        #region Constructors

        public Race()
        {
        }

        #endregion

        #region Callbacks

        #endregion

        #region Input

        //类型改变
        public virtual void OnMenu()
        {
            track    = controller.counter.values.track.current + 1;
            if (controller.gameType == Controller.GameType.ENDLESS)
            {
                track = 241;
            }
            // Example: current track 0 gives track 1, count 1*2+15-1 = 16 and distance 16*80+1000
            // = 2280; endless mode forces track 241, count 496 and distance 498500.
            count    = track * 2 + 15 - 1;
            create   = 0;
            destroy  = 0;
            updateInv = 0;
            distance = count * 80 + 1000;
            if (controller.gameType == Controller.GameType.ENDLESS)
            {
                distance = count * 1000 + 2500;
            }
        }

        public virtual void OnGame()
        {
        }

        public virtual void OnFinish()
        {
        }

        public virtual void OnRevive()
        {
        }

		public virtual void OnBallCreate()
		{
            create++;
        }

		/// <summary>
		/// With reset true the ball is counted in destroy, which lowers the starting place in
		/// UpdatePositions; otherwise it is taken back out of create.
		/// </summary>
		public virtual void OnBallDestroy(bool reset = false)
		{
            if (reset)
            {
                destroy++;
            }
            else
            {
                create--;
            }
		}

        public virtual int GetTrack()
        {
            return track;
        }

        public virtual int GetCount()
        {
            return count;
        }

        public virtual int GetCreate()
        {
            return create;
        }

        public virtual int GetDestroy()
        {
            return destroy;
        }

        public virtual int GetTrackDistance()
        {
            return distance;
        }

        #endregion

        #region Updaters

        public virtual void UpdateFinish()
        {
            UpdatePositions();
        }

		public virtual void UpdateGame()
		{
            // Because of the pre-increment, ranking runs on every 60th call, and then the counter
            // restarts at 0.
            if (++updateInv >= 60)
            {
                UpdatePositions();
                updateInv = 0;
            }
		}

        public virtual void UpdateRevive()
        {
            UpdatePositions();
        }

        protected virtual void UpdatePositions()
        {
            if (controller.gameType == Controller.GameType.NORMAL &&
                controller.character.states.create)
            {
                // Only bots ahead of a point 100 units behind the player are ranked; bots further
                // back keep their last info.
                float value = controller.character.transform.position.z - 100f;

                elements.Clear();
                elements.Add(controller.character);

                List<Node> bots = controller.elements.bot.GetElements();
                foreach (Node t in bots)
                {
                    if (t.states.create)
                    {
                        if (t.transform.position.z > value)
                        {
                            elements.Add(t.GetComponent<Ball>());
                        }
                    }
                }

                elements.Sort((Ball a, Ball b)
                    => a.transform.position.z.CompareTo(b.transform.position.z));

                // Balls run in ascending z order, so the first gets place+1 and each later one
                // gets one less; for example, count 16, destroy 2 and three balls give 15, 14 and
                // 13.
                int place = count - destroy;
                foreach (Ball c in elements)
                {
                    c.UpdateInfo(place--+1);
                }

            }
        }


        #endregion

        #region Animations

        #endregion

        #region Structs

        #endregion

        #region Navigation

        public void AddTutorialDistance(int dis)
        {
            distance = distance + dis;
        }

        #endregion
    }
}
