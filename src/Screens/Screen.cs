/*
 * Base for the game's screens: it gives each one the shared Controller reference, and both hooks
 * return false until a subclass handles its own show or hide.
 */
using Telretor.Entities;
using UnityEngine;
// ReSharper disable UnassignedField.Global

namespace Telretor.Application.Screens
{
    public class Screen : global::Telretor.Screens.Screen
    {
        [Header("Screen references")]
        public Controller controller;

        public override bool CustomShow()
        {
            return false;
        }

        public override bool CustomHide()
        {
            return false;
        }
    }
}
