/*
 * Shows one reward step of the promotion. Each step's state comes from comparing its index with
 * the promotion screen's current index. Steps before the current index are COMPLETE, the step at
 * the index is CURRENT, and later steps are NORMAL. Only the CURRENT step takes clicks. Clicking
 * it pays that step's coins into the counter, saves, and moves the step to COMPLETE, which also
 * tells the promotion screen that the step was finished. Each state change first tears down the
 * state-dependent nodes and then builds the ones for the new state.
 */
using UnityEngine;
using Telretor;
using Telretor.Entities;

namespace Telretor.Application.Misc
{
	public class DisplayPromotionElement : Telretor.Entities.Button
	{
		[Header("Entity references")]
		public Controller controller;

		[Header("DisplayPromotionElement references")]
		public Telretor.Entities.Text text1;
		public Telretor.Entities.Text text2;
		public Node decoration1;
		public Node decoration2;
		public Node complete;
		public Node coinIcon;

		[Header("DisplayPromotionElement settings")]
		public int index;

		public enum State
		{
			NONE,
			NORMAL,
			COMPLETE,
			CURRENT
		}

		protected State previousState = State.NONE;
		protected State state = State.NONE;

		protected override void OnCreate()
		{
			base.OnCreate();

			SetScale(1);

			// The three comparisons are exclusive, so exactly one ChangeState call runs on
			// creation.
			if(index == controller.screens.promotion.GetIndex())
			{
				ChangeState(State.CURRENT);
			}

			if(index < controller.screens.promotion.GetIndex())
			{
				ChangeState(State.COMPLETE);
			}

			if(index > controller.screens.promotion.GetIndex())
			{
				ChangeState(State.NORMAL);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected override void OnPointerClick()
		{
			base.OnPointerClick();

			int coin = 0;

			// Maps the step index to its reward. For example, index 3 pays 150 and index 7 pays
			// 1000. Any index outside 1 to 7 pays 0.
			switch(this.index)
			{
				case 1: coin =  50;	break;
				case 2: coin = 100;	break;
				case 3: coin = 150;	break;
				case 4: coin = 200;	break;
				case 5: coin = 300;	break;
				case 6: coin = 500;	break;
				case 7: coin =1000;	break;
			}

			// Only the CURRENT step pays. After it pays, it becomes COMPLETE, so a second click
			// finds a different state and adds nothing.
			if(state == State.CURRENT)
			{
				controller.counter.OnCoin(coin);
                controller.counter.Save();

                ChangeState(State.COMPLETE);
			}
		}

		protected virtual void OnNormal()
		{
			SetInteractions(false);

			text1.Create();
		}

		protected virtual void OnCurrent()
		{
			SetInteractions(true);

			decoration1.Create();
			text2.Create();
		}

		protected virtual void OnComplete()
		{
			SetInteractions(false);

			// Steps created as already COMPLETE skip this call. Only a live change from CURRENT
			// reports completion to the promotion screen.
			if(previousState == State.CURRENT)
			{
				controller.screens.promotion.OnComplete();
			}

			text1.Create();

			decoration2.Create();
			decoration1.Destroy();

			complete.Create();
		}

		/// <summary>
		/// Clears the nodes that the state handlers create, so the next handler starts from a known
		/// set. decoration1 is not cleared here; OnComplete destroys it.
		/// </summary>
		protected virtual void OnStateChanged()
		{
			StopTweens();

			text1.Destroy();
			text2.Destroy();
			decoration2.Destroy();

			complete.Destroy();
		}

		protected virtual void ChangeState(State state)
		{
			OnStateChanged();

			// The old state is kept before the handler runs because OnComplete reads previousState
			// to tell a fresh completion apart.
			this.previousState = this.state;
			this.state = state;

			switch(this.state)
			{
				case State.NORMAL:	OnNormal();		break;
				case State.COMPLETE:OnComplete();	break;
				case State.CURRENT:	OnCurrent();	break;
			}
		}
	}
}
