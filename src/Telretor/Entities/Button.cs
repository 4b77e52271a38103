namespace Telretor.Entities
{
	/// <summary>
	/// A node that takes pointer clicks. While its interactions are off, clicks are ignored.
	/// </summary>
	public class Button : Node
	{
		protected bool interactions = true;

		public virtual void SetInteractions(bool state)
		{
			interactions = state;
		}

		public bool GetInteractions()
		{
			return interactions;
		}

		/// <summary>
		/// Called on a click, only while interactions are on.
		/// </summary>
		protected virtual void OnPointerClick()
		{
		}
	}
}
