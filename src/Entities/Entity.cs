/*
 * Node subclass that holds the controller reference used by derived entities.
 */
using Telretor.Application.Generators;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Entity : Node
    {
        [Header("Entity references")]
        public Controller controller;
    }
}
