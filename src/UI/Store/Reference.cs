/*
 * Describes one serializable shop item: its category, state, Index, price and assets. Its state is
 * saved in storage under a key built from Index. Selecting a reference sets every other selected
 * reference in the Store back to NORMAL, which keeps one selected at a time. Demoted references
 * write their state without flushing, and the outer call flushes storage once. Reset reads the
 * saved state back.
 */
using System;
using UnityEngine;
using Telretor.Platform;
using Telretor.Application.Screens;

namespace Telretor.Application.UI.Store
{
	[Serializable]
	public class Reference
	{
		public Action action;
		public Category category;
		public State state;

		/// <summary>
		/// Forms the storage key "store.element.{Index}.state". Element also subtracts 1000 from it
		/// for analytics.
		/// </summary>
		public int Index;

		public int price;
		public Sprite sprite;
		public Texture body;
		public AudioClip sound;
		public AudioClip sound_2;

		public enum Category
		{
			NONE,
			NORMAL,
			EPIC
		}

		public enum State
		{
			NONE,
			NORMAL,
			SELECTED,
			LOCKED
		}

		public enum Action
		{
			NONE, FACEBOOK, INSTAGRAM
		}

		public virtual void SetState(State state, bool recursive = false)
		{
			this.state = state;
	
			switch(this.state)
			{
				case State.SELECTED:
					foreach(Reference reference in Telretor.Application.Screens.Store.GetInstance().GetReferences())
					{
						if(reference.state == Reference.State.SELECTED)
						{
							if(reference != this)
							{
								// recursive is true so the demoted reference writes without
								// calling Storage.Save. The outer call flushes once at the end.
								reference.SetState(Reference.State.NORMAL, true);
							}
						}
					}
					break;
			}

			Save(recursive);
		}

		public virtual void Reset()
		{
			State state = (State) Storage.GetInt(string.Format("store.element.{0}.state", Index));

			// A stored value of 0 (NONE) keeps the serialized state. Any positive value replaces
			// it.
			if(state > 0)
			{
				this.state = state;
			}
		}

		public virtual void Save(bool recursive = false)
		{
			Storage.SetInt(string.Format("store.element.{0}.state", Index), (int) this.state);

			// Only a non-recursive save flushes storage to disk.
			if(!recursive)
			{
				Storage.Save();
			}
		}

		
	}
}
