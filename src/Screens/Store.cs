/*
 * Runs the shop screen, which has three tabs: store, item and ball. On creation it registers
 * itself in a static instance and builds one Element for each Reference, skipping locked epic
 * ones. Element and Reference use that instance to reach every element and reference when a
 * selection changes. Switching tabs swaps the button sprites and keeps one tab node alive while
 * destroying the other two. The ball tab also scrolls the list to the selected element. The buy
 * handlers either spend currency held in controller.counter or run a rewarded video. They report
 * analytics events through AdsManager.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Platform;
using Telretor.Application.UI;
using Telretor.Application.UI.Store;

namespace Telretor.Application.Screens
{
	public class Store : Telretor.Application.Screens.Screen
	{

		/// <summary>
		/// Set in OnCreate and null until a Store has been created. Element.ChangeState and
		/// Reference.SetState read it when something is selected.
		/// </summary>
		public static Store instance;

		[Space]
		public Sprite spButtonStoreOn;
		public Sprite spButtonStoreOff;
		public Sprite spButtonItemOn;
		public Sprite spButtonItemOff;
		public Sprite spButtonBallOn;
		public Sprite spButtonBallOff;

		public Node tabStore;
		public Node tabItem;
		public Node tabBall;

		/// <summary>
		/// Tracks the visible tab so that the OnTab handlers can skip a switch to the tab already
		/// shown.
		/// </summary>
		protected StoreTab storeTab = StoreTab.STORE;

		[Header("Store references")]
		public Node background;
		public Pool elements;
		public Buttons buttons;
		public ScrollRect scroll;

		[Header("Store items references")]
		public List<Reference> references;

		[Header("Add Ball items references")]
		public GameObject[] addedBalls;
        public Telretor.Entities.Text addBallPrice;

		public enum StoreTab
		{
			STORE, ITEM, BALL
		}

		[System.Serializable]
		public struct Buttons
		{
			public Telretor.Entities.Button buttonStore, buttonItem, buttonBall;
		}

		private float oldTimeScale = 1F;




		public static Store GetInstance()
		{
			return instance;
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			// Must be set before any element is selected, because selection goes back through
			// GetInstance.
			Store.instance = this;

			foreach(Reference reference in references)
			{
				// Locked epic references get no element, so they cannot be seen or bought in the
				// list. Unlocked epic references are still shown.
				if(reference.category == Reference.Category.EPIC && reference.state == Reference.State.LOCKED)
                    continue;

				Element element = (Element) elements.Create();
				element.SetParent(background);
				element.SetReference(reference);
			}

		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

            elements.Clear();
		}

        public override void OnShow()
		{
            // Time.timeScale is captured before base.OnShow runs.
            oldTimeScale = Time.timeScale;
            AdsManager.Instance.HideBanner();
            base.OnShow();
            AdsManager.Instance.ReportEvent("shop_show",string.Empty,string.Empty);
            AdsManager.Instance.ReportEvent("video_entrance_show", "3", string.Empty);




            // Every show starts on the STORE tab.
            SwitchTab(Store.StoreTab.STORE);
            
		}

        /// <summary>
        /// OnShow reports the show events and opens STORE first, then this switches to ITEM, so the
        /// screen ends on the item tab.
        /// </summary>
        public void ShowItems()
        {
            OnShow();
            SwitchTab(Store.StoreTab.ITEM);
        }

        public void SwitchTab(StoreTab tab)
		{
			this.storeTab = tab;

			switch(tab)
			{
				case StoreTab.STORE:	ShowTabStore();	break;
				case StoreTab.ITEM:		ShowTabItem();	break;
				case StoreTab.BALL:		ShowTabBall();	break;
			}
		}

		private void ShowTabStore()
		{
			buttons.buttonStore.ChangeSprite(this.spButtonStoreOn);
			buttons.buttonItem.ChangeSprite(this.spButtonItemOff);
			buttons.buttonBall.ChangeSprite(this.spButtonBallOff);

			this.tabStore.Create();
			this.tabBall.Destroy();
			this.tabItem.Destroy();
		}

		private void ShowTabItem()
		{
			buttons.buttonStore.ChangeSprite(this.spButtonStoreOff);
			buttons.buttonItem.ChangeSprite(this.spButtonItemOn);
			buttons.buttonBall.ChangeSprite(this.spButtonBallOff);

			this.tabStore.Destroy();
			this.tabBall.Destroy();
			this.tabItem.Create();
            
            // The item tab asks the counter to refresh its data each time the tab opens.
            controller.counter.UpdateData();
		}

		private void ShowTabBall()
		{
			buttons.buttonStore.ChangeSprite(this.spButtonStoreOff);
			buttons.buttonItem.ChangeSprite(this.spButtonItemOff);
			buttons.buttonBall.ChangeSprite(this.spButtonBallOn);

			this.tabStore.Destroy();
			this.tabBall.Create();
			this.tabItem.Destroy();

			// 停止滚动列表
			scroll.StopMovement();

			// Positions are read after a 0.1 delay rather than right away.
			this.Sequence
			(
				this.Delay(0.1),

				this.Complete(() =>
				{
					foreach (Element element in elements.GetElements())
					{
						if(element.reference.state == Reference.State.SELECTED)
						{
							// The target is the element's Y position negated, minus 150, passed
							// through Math.Range with 0 and background height − (controller height
							// − 400). For example, a background height of 3000 and a controller
							// height of 1920 give an upper bound of 1480.
							double position = Math.Range((double) -element.GetPositionY() - 150, 0, (double) background.GetHeight() - (controller.GetHeight() - 400));
							// sign is the direction of travel from the current background position
							// toward the target.
							int sign = position > background.GetPositionY() ? +1 : -1;
							// A jump of 500 or more uses a two-stage move. It overshoots by 200 in
							// the travel direction over 1 second, then settles on the target over
							// 0.3 seconds. For example, moving from 0 to 850 goes first to 1050,
							// then back to 850.
							bool bound = Math.Abs(background.GetPositionY() - position) >= 500;

							// The ScrollRect stays disabled and clamped while the tween moves the
							// background. The Finish callbacks set it back to Elastic and enabled.
							scroll.movementType = ScrollRect.MovementType.Clamped;
							scroll.enabled = false;

							if(bound)
							{
								background.Sequence
								(
									Tweener_Move.Move(background, 1, 0, position + 200 * sign).SetEase(Ease.InOutSine),
									Tweener_Move.Move(background, 0.3, 0, position ).SetEase(Ease.InSine),
									background.Finish(() =>
									{
										scroll.movementType = ScrollRect.MovementType.Elastic;
										scroll.enabled = true;
									})
								);
							}
							else
							{
								background.Sequence
								(
									Tweener_Move.Move(background, 0.5, 0, position ),
									background.Finish(() =>
									{
										scroll.movementType = ScrollRect.MovementType.Elastic;
										scroll.enabled = true;
									})
								);
							}
						}
					}
				})
			);
		}

		public override void OnHide()
		{
			base.OnHide();
		}

		public virtual void OnBack()
		{
			// The controller state changes to NONE only after the hide completes.
			base.Hide(() =>
			{
				controller.ChangeState(Controller.State.NONE);
			});
		}

		public virtual void OnTabStore()
		{
			if(storeTab != StoreTab.STORE)
			{
				SwitchTab(StoreTab.STORE);
			}
		}

		public virtual void OnTabItem()
		{
			if(storeTab != StoreTab.ITEM)
			{
				SwitchTab(StoreTab.ITEM);
			}
		}

		public virtual void OnTabBall()
		{
			if(storeTab != StoreTab.BALL)
			{
				SwitchTab(StoreTab.BALL);
			}
		}

        public virtual void OnVideo()
        {
            // A successful video adds 50 coins and saves. A failed one shows a message instead.
            // Both outcomes report video_entrance_click, with "1" for success and "2" for failure.
            AdsManager.Instance.ShowRewardedVideo((state) =>
            {
                if(state)
                {
                    controller.counter.OnCoin(50);
                    controller.counter.Save();

                    AdsManager.Instance.ReportEvent("shop_click", "1", string.Empty);
                    AdsManager.Instance.ReportEvent("video_entrance_click", "3", "1");
                }
                else
                {
                    controller.ShowMsg(I18NManager.Instance.GetValue("Reward based video ad is not ready yet"));
                    AdsManager.Instance.ReportEvent("video_entrance_click", "3", "2");
                }


            });

        }

        public virtual void OnAd()
		{
            controller.ShowRemoveAd();
            AdsManager.Instance.ReportEvent("shop_click", "0", string.Empty);
        }

		public virtual void OnCoin1()
		{
            // OnCoin1, OnCoin2 and OnCoin3 buy coin pack 0, 1 and 2, and report shop_click codes
            // "2", "3" and "4".
            PurchaseManager.GetInstance().OnBuyCoins(0);
            AdsManager.Instance.ReportEvent("shop_click", "2", string.Empty);
		}

		public virtual void OnCoin2()
		{
            PurchaseManager.GetInstance().OnBuyCoins(1);
            AdsManager.Instance.ReportEvent("shop_click", "3", string.Empty);
		}

		public virtual void OnCoin3()
		{
            PurchaseManager.GetInstance().OnBuyCoins(2);
            AdsManager.Instance.ReportEvent("shop_click", "4", string.Empty);
		}

		public virtual void OnBuyShield()
		{
            // The check is ≥ 100, so a balance of exactly 100 can buy and ends at 0. BuyShield(4)
            // is called before the 100 is taken off.
            if(controller.counter.values.currency >= 100)
            {
                controller.counter.BuyShield(4);
                controller.counter.OnCoin(-100);
                controller.counter.Save();

            }
            else
            {
                controller.ShowMsg(I18NManager.Instance.GetValue("Not Enough Gems"));
            }

		}

		public virtual void OnBuyFly()
		{
            if(controller.counter.values.currency >= 100)
            {
                // Costs 100 currency for BuyFly(2). OnFreeFly gives BuyFly(1) for a watched video
                // instead.
                controller.counter.BuyFly(2);
                controller.counter.OnCoin(-100);
                controller.counter.Save();

            }
            else
            {
                controller.ShowMsg(I18NManager.Instance.GetValue("Not Enough Gems"));
            }

		}

		public virtual void OnFreeFly()
		{
            AdsManager.Instance.ShowRewardedVideo((state) =>
            {
                if(state)
                {
                    controller.counter.BuyFly(1);
                    controller.counter.Save();
                }
                else
                {
                    controller.ShowMsg(I18NManager.Instance.GetValue("Reward based video ad is not ready yet"));
                }
            });
		}




		/// <summary>
		/// Reloads every reference's state from storage. It does not refresh the elements already
		/// built.
		/// </summary>
		public virtual void Reset()
		{
			foreach (var reference in references)
			{
				reference.Reset();
			}
		}

		public virtual List<Node> GetElements()
		{
			return elements.GetElements();
		}

		public virtual List<Reference> GetReferences()
		{
			return references;
		}

		public class Count
		{
			public System.Collections.Generic.List<Reference> normal = new System.Collections.Generic.List<Reference>();
			public System.Collections.Generic.List<Reference> locked = new System.Collections.Generic.List<Reference>();
		}

		/// <summary>
		/// Category NONE counts every reference. LOCKED references go to locked, and all others,
		/// including SELECTED ones, go to normal. For example, 3 references that are NORMAL,
		/// SELECTED and LOCKED give 2 normal and 1 locked.
		/// </summary>
		public virtual Count GetElementsCount(Reference.Category category = Reference.Category.NONE)
		{
			Count count = new Count();

			foreach (var reference in references)
			{
				if(category == Reference.Category.NONE || reference.category == category)
				{
					if(reference.state == Reference.State.LOCKED)
					{
						count.locked.Add(reference);
					}
					else
					{
						count.normal.Add(reference);
					}
				}
			}

			return count;
		}

		/// <summary>
		/// Returns the first reference whose Index matches, or null if none does.
		/// </summary>
		public virtual Reference GetReferenceByIndex(int index)
		{
			foreach (var reference in references)
			{
				if(reference.Index == index)
				{
					return reference;
				}
			}

			return null;
		}

		/// <summary>
		/// With the default argument, this finds the first SELECTED reference.
		/// </summary>
		public virtual Reference GetReferenceByState(Reference.State state = Reference.State.SELECTED)
		{
			foreach (var reference in references)
			{
				if(reference.state == state)
				{
					return reference;
				}
			}

			return null;
		}

		public virtual void SetReference(int index)
		{
			// This changes only the Reference and its storage, not the Element visuals. An index
			// with no match makes GetReferenceByIndex return null, and the call on it throws.
			GetReferenceByIndex(index).SetState(Reference.State.SELECTED);
		}
	}
}
