/*
 * Shows one shop item linked to a Reference. Its visuals follow the reference state. NORMAL shows
 * the unselected mark, SELECTED shows the selected mark, and LOCKED shows the price and a hide
 * overlay. An action click selects a NORMAL item, buys and selects a LOCKED item if the player has
 * enough currency, and otherwise shakes the item and shows a message. Selection goes through the
 * Store instance, which first sets every other selected element back to NORMAL. Every state change
 * destroys the price node and rebuilds the visuals from the reference.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Telretor.Application.Screens;
using Telretor.Application.Entities;

namespace Telretor.Application.UI.Store
{
	public class Element : Telretor.Application.Entities.Entity
	{
		[Header("Element references")]
		public Node element;
		public Node hide;
		public Node sel;
		public Node unSel;
		public Actions actions;

        [Header("Element audio reference")]
        public AudioSource audio_select;
        public AudioSource audio_error;

		[Header("Element settings (Read Only)")]
		public Reference reference;

		[Serializable]
		public struct Action
		{
			public Node element;
			public Telretor.Entities.Text text;
		}

		[Serializable]
		public struct Actions
		{
			public Action price;
		}

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected virtual void OnNormal()
		{
			this.element.StopTweens();

			this.sel.gameObject.SetActive(false);
			this.unSel.gameObject.SetActive(true);

			this.hide.Destroy();
		}

		protected virtual void OnSelect()
		{
			this.sel.gameObject.SetActive(true);
			this.unSel.gameObject.SetActive(false);

			this.hide.Destroy();
		}

		protected virtual void OnLocked()
		{
			actions.price.element.Create();
			actions.price.text.SetData(reference.price);

			hide.Create();

			this.sel.gameObject.SetActive(false);
			this.unSel.gameObject.SetActive(false);

		}

		/// <summary>
		/// Pressing a selected item stops its tweens, and releasing it calls OnSelect again to
		/// restore the selected look.
		/// </summary>
		public virtual void OnPointerDown()
		{
			if(reference.state == Reference.State.SELECTED)
			{
				this.element.StopTweens();
			}
		}

		public virtual void OnPointerUp()
		{
			if(reference.state == Reference.State.SELECTED)
			{
				this.OnSelect();
			}
		}

		public virtual void OnAction()
		{
            // 跳转统计
            int id = reference.Index - 1000;

			// The reported id is Index minus 1000. For example, Index 1005 reports "5".
			AdsManager.Instance.ReportEvent("shop_click", "5", id.ToString());



			// A SELECTED item does nothing. A NORMAL item is free to select. A LOCKED item costs
			// reference.price, and the currency is taken only after the selection and material
			// change.
			switch(reference.state)
			{
				case Reference.State.SELECTED: break;
				case Reference.State.NORMAL:
					ChangeState(Reference.State.SELECTED);
					controller.character.ChangeMaterialSprite(reference.body);
					
                    Sound.Play(audio_select);
					break;

				case Reference.State.LOCKED:
					if(controller.counter.values.currency >= reference.price)
					{
						ChangeState(Reference.State.SELECTED);

						controller.character.ChangeMaterialSprite(reference.body);
						
                        Sound.Play(audio_select);

                        controller.counter.OnCoin(-reference.price);
                        controller.counter.Save();

					}
					else
					{
						// The shake moves +10, −20, +20 and −10 horizontally, 0.1 each, so it
						// takes 0.4 in total and ends where it started.
						this.element.Sequence
						(
							Tweener_Move.MoveBy(this.element, 0.1, 10, 0).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(this.element, 0.1, -20, 0).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(this.element, 0.1, 20, 0).SetEase(Ease.InSine),
							Tweener_Move.MoveBy(this.element, 0.1, -10, 0).SetEase(Ease.InSine)
						);

                        controller.ShowMsg(I18NManager.Instance.GetValue("Not Enough Gems"));
						Sound.Play(audio_error);
					}
					break;
			}
		}

		protected virtual void OnStateChanged()
		{
				// The price node is removed on every change, and only OnLocked creates it again.
				actions.price.element.Destroy();

			UpdateState();
		}

		public virtual void SetReference(Reference reference)
		{
			this.reference = reference;

			element.ChangeSprite(this.reference.sprite);

			OnStateChanged();
		}

		public virtual void ChangeState(Reference.State state)
		{
			switch(state)
			{
				case Reference.State.SELECTED:
					// Demotes every other selected element first, so each of them saves NORMAL and
					// updates its look before this one becomes SELECTED.
					foreach(Element element in Telretor.Application.Screens.Store.GetInstance().GetElements())
					{
						if(element.reference.state == Reference.State.SELECTED)
						{
							element.ChangeState(Reference.State.NORMAL);
						}
					}
					break;
				case Reference.State.NORMAL:
					break;
				case Reference.State.LOCKED:
					break;
			}

			// Reference.SetState also sets any other selected reference to NORMAL, including
			// references that have no element, and saves.
			reference.SetState(state);

			OnStateChanged();
		}

		public virtual void UpdateState()
		{
			switch(reference.state)
			{
				case Reference.State.NORMAL:	OnNormal();		break;
				case Reference.State.SELECTED:	OnSelect();		break;
				case Reference.State.LOCKED:	OnLocked();		break;
			}
		}
	}
}
