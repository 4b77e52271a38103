/*
 * Application-level popup base that adds an Inspector-assigned Controller reference for subclasses
 * and overrides CustomShow and CustomHide to return false.
 */
using UnityEngine;

namespace Telretor.Application.Popups
{
	public class Popup : Telretor.Popups.Popup
	{
        #region References (in Inspector)

        [Header("Popup references")]

        public Controller controller;

        #endregion

        #region Constructors

        #endregion

        #region Callbacks

        public override bool CustomShow()
        {
            return false;
        }

        public override bool CustomHide()
        {
            return false;
        }

        #endregion

        #region Input

        #endregion

        #region Updaters

        #endregion

        #region Animations

        #endregion

        #region Structs

        #endregion
    }
}
