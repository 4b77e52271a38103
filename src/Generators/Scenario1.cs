/*
 * Scenario that places randomly chosen figures one after another, with a 20 unit gap after each,
 * until its distance budget is spent.
 */
using Telretor.Application.Entities;
using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Scenario1 : Scenario
    {
        [Header("Scenario #1 references")]
        public List<Pool> elements;

        public override void Create()
        {
            if (State())
            {
                double x = Math.Random(-4d, 4d), y = 0, z = position;
                // The override ignores the position argument and picks evenly among all pools.
                var figure = GetFigureByPosition(elements, x);
                // With an empty pool list nothing is placed and position does not advance.
                if (figure != null)
                {
                    // space acts as half a figure's length. Example: position 300 and space 15 put
                    // the figure at 315 and the next slot at 350, and take 50 units off the
                    // budget.
                    Node_Position.SetPosition(figure, x, y, z + figure.space);
                    figure.OnActive();
                    position += (figure.space * 2);
                    distance -= (figure.space * 2);
                    position += 20;
                    distance -= 20;
                    base.Create();
                }
            }
        }

        protected override Figure GetFigureByPosition(List<Pool> elements, double position)
        {
            if (elements.Count > 0)
            {
                if (elements.Count == 1)
                    return (Figure)elements[0].Create();
                else
                    return (Figure)elements[Math.Random(0, elements.Count - 1)].Create();
            }
            return null;
        }
    }
}
