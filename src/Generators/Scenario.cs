/*
 * Base for scenario generators that place content until a random distance budget is spent. They
 * then hand their end position back to the Scenarious owner and reset it. Subclasses subtract what
 * they consume from distance and call base Create, which does the hand-off once the budget is zero
 * or below.
 */
using Telretor.Application.Entities;
using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Scenario : Components
    {
        [Header("Scenario references")]
        public Scenarious scenarious;

        [Header("Scenario settings")]
        public int distanceMin;
        public int distanceMax;

        protected double distance;

        protected virtual void OnStart()
        {

        }

        protected virtual void OnFinish()
        {
            scenarious.position = position;
            scenarious.Reset();
        }

        public override void Reset()
        {
            // Starts at z 200 or where the last scenario ended, whichever is further. base.Reset
            // is not called, so position is not zeroed first.
            position = System.Math.Max(200, scenarious.position);
            distance = Math.Random(distanceMin, distanceMax);
        }

        public override void Create()
        {
            if (distance <= 0)
                OnFinish();
        }

        protected virtual Figure GetFigureByPosition(List<Pool> elements, double position)
        {
            var result = new List<Pool>();
            foreach(var e in elements)
            {
                if (e != null)
                {
                    var f = e.GetReference().GetComponent<Figure>();
                    // A figure with no ranges fits any position. A pool whose ranges overlap at
                    // the position is added once per matching range, which raises its chance of
                    // being picked. Each non-null pool's reference must have a Figure component.
                    if (f.positions.Count == 0)
                        result.Add(e);
                    else
                    {
                        foreach(var p in f.positions)
                        {
                            if (position >= p.min && position <= p.max)
                            {
                                result.Add(e);
                            }
                        }
                    }
                }
            }
            if (result.Count > 0)
                return (Figure)result[Math.Random(0, result.Count - 1)].Create();
            else
                return null;
        }
    }
}
