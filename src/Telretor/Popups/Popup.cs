using Telretor.Screens;

namespace Telretor.Popups
{
	/// <summary>
	/// A popup is shown and hidden as a screen is.
	/// </summary>
	public class Popup : Screen
	{
	}
}
