/*
 * Scenario that lays one coin every 10 units at a random x and takes 10 units off the budget for
 * each, until it hands off.
 */
using Telretor.Application.Entities;
using UnityEngine;

namespace Telretor.Application.Generators
{
    public class Scenario1A: Scenario
    {
        public override void Create()
        {
            if (State())
            {
                Node_Position.SetPosition(controller.elements.coin.elements.Create(), Math.Random(-4.5, 4.5), 0.25f, position);
                position += 10;
                distance -= 10;
                base.Create();
            }
        }
    }
}
