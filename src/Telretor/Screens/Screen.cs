using System;
using DG.Tweening;

namespace Telretor.Screens
{
	/// <summary>
	/// A screen that is shown and hidden as a whole. Show creates it (unless CustomShow did) and runs
	/// OnShow; Hide runs OnHide and destroys it (unless CustomHide takes over and destroys it later).
	/// A Hide callback runs once the screen is destroyed, or at once when it is not shown.
	/// </summary>
	public class Screen : Node
	{
		private bool hiding;
		private Action callback;

		#region Callbacks

		public virtual void OnShow()
		{
		}

		public virtual void OnHide()
		{
		}

		/// <summary>
		/// True means the screen has created itself and run OnShow.
		/// </summary>
		public virtual bool CustomShow()
		{
			return false;
		}

		/// <summary>
		/// True means the screen hides itself and calls Destroy when done.
		/// </summary>
		public virtual bool CustomHide()
		{
			return false;
		}

		#endregion

		#region Show and hide

		/// <summary>
		/// Does nothing on a screen that is already shown.
		/// </summary>
		public void Show()
		{
			if(states.create)
			{
				return;
			}

			if(!CustomShow())
			{
				Create();
				OnShow();

				Sequence(Tweener_Color.Fade(this, 0.2, 1), Tweener_Misc.Name(this, "tween.show")).SetUpdate(true);
			}
		}

		/// <summary>
		/// Calls made while the screen is already hiding are ignored.
		/// </summary>
		public void Hide(Action callback = null)
		{
			if(!states.create)
			{
				if(callback != null)
				{
					callback();
				}
				return;
			}

			if(hiding)
			{
				return;
			}

			hiding = true;
			this.callback = callback;

			if(!CustomHide())
			{
				OnHide();
				Destroy();
			}
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();

			hiding = false;

			Action pending = callback;
			callback = null;

			if(pending != null)
			{
				pending();
			}
		}

		#endregion
	}
}
