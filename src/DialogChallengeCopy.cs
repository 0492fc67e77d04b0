/*
 * Challenge dialog whose fights cost an item named in the level row, in place of the base recharge
 * price. SetSpendItem parses that cost and decides whether the first single fight is free, and
 * UpdateSpendItem refreshes the held count. FightOneHandle then either uses the free fight or
 * checks the held count before calling the base. A reward refresh plays an animation whose event
 * calls RefreshReward, which then plays the rewards. The list element shows the first reward in
 * its template item and clones that template for the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Manager;
using ProtoMsg;

namespace HotFix_Project.Activity
{
	[UiBind("Other/Activity/ActivityCenter/DialogChallengeCopy")]
	public class DialogChallengeCopy : DialogActivityPvE
	{
		private int mSpendId = 0;
		private int mSpendCount = 0;
		private int mSpendItemCount = 0;
		private bool mIsFree = false;

		protected override void OnStart()
		{
			base.OnStart();
			// These are hidden because the cost is shown through the item icons and texts set in
			// SetSpendItem.
			Recharge.gameObject.SetActive(false); 
			TxtPrice.gameObject.SetActive(false); 
			CostIcon.gameObject.SetActive(false); 
			TxtRecharge.gameObject.SetActive(false);

			// The animation event's callback ends the refresh animation and starts PlayReward.
			mRefreshAni.GetComponent<UIAnimEvent>().IntAct = RefreshReward;
		}

		[UiBind("刷新动画")]
		private GameObject mRefreshAni = null;
		protected override void SetSpendItem()
		{
			// ItemID has the form id#count; for example, 10#3 gives item 10 costing 3 per fight.
			string[] costs = levelData.Data.ItemID.Split('#');
			mSpendId = int.Parse(costs[0]);
			mSpendCount = int.Parse(costs[1]);

			UpdateSpendItem();
			VigourIcon.UISetProp(mSpendId);
			CostImg1.UISetProp(mSpendId);
			CostImg2.UISetProp(mSpendId);

			// mParam is cast to an object array whose third entry is read as an int state and
			// whose fourth entry is read as a bool.
			object[] param = mParam as object[];
			int state = (int)param[2];
			bool changed = (bool)param[3];

			// The single fight starts free only when state is not 1 and changed is true.
			if (state != 1 && changed)
			{
				mIsFree = true;
				TxtFight1.text = TEXT.UI_BUT_TIP_FREE;
			}
			else
				TxtFight1.text = string.Format(TEXT.Activity_Challenge_AutoFight, 1);
			TxtFight2.text = string.Format(TEXT.Activity_Challenge_AutoFight, MaxCount);
			CostTxt1.text = string.Format(TEXT.Activity_Challenge_Cost1, mSpendCount);
			// With MaxCount at 10 and a cost of 3, this shows a cost of 30.
			CostTxt10.text = string.Format(TEXT.Activity_Challenge_Cost1, mSpendCount * MaxCount);
		}

		protected override ActivityChallengeCommon Challenge => (mActivity as ActivityCenterChallengeCopy).Challenge;

		protected override ActivityGiftCommon Gift => null;

		protected override int MaxCount => 10;

		// 刷新
		protected override void RefreshChallengedRewards()
		{
			// isLoading stays set until PlayReward runs from the animation event.
			isLoading = true;
			mRefreshAni.SetActive(true);
		}

		private void RefreshReward(int index)
		{
			mRefreshAni.SetActive(false);
			PlayReward();
		}

		public void UpdateSpendItem()
		{
			// mSpendItemCount is updated only here, so FightOneHandle checks the count from the
			// most recent call.
			mSpendItemCount = (int)ItemManager.Instance.GetItemCount(mSpendId);
			Vigour.text = mSpendItemCount;
			TxtFight2.text = string.Format(TEXT.Activity_Challenge_AutoFight, MaxCount);
			CostTxt10.text = string.Format(TEXT.Activity_Challenge_Cost1, mSpendCount * MaxCount);
		}

		/// <summary>
		/// Left empty, so the base refresh step does nothing in this dialog.
		/// </summary>
		protected override void ChallengeRefresh()
		{
		}

		public void SetFree(int level)
		{
			// Ignored unless the level matches this dialog's level.
			if (level == levelData.Data.Level)
			{
				mIsFree = true;
				TxtFight1.text = TEXT.UI_BUT_TIP_FREE;
			}
		}

		protected override void FightOneHandle(int level, bool isFree = false)
		{
			if (Hf_ActivityManager.Instance.ChallengeCopy == null) return;
			// 这个活动消耗道具,,,

            if (mIsFree)
			{
				base.FightOneHandle(level, mIsFree);
				// Clearing the flag and restoring the single-fight label makes the next fight cost
				// items again.
				mIsFree = false;
				TxtFight1.text = string.Format(TEXT.Activity_Challenge_AutoFight, 1);
			}
			else
			{
				// Compares the held count against the cost of one fight.
				if (mSpendItemCount < mSpendCount)
				{
					PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get("PROP_NAME_" + mSpendId)), false);
					return;
				}

				base.FightOneHandle(level);
			}


		}
		/// <summary>
		/// Left empty, so the base close step does nothing here.
		/// </summary>
		protected override void ClosePanel()
		{
		}
		protected override ElementActivityPvEAutoFight ActivityItem => CreateListitem<ElementActivityChallengeCopy>(Content);
	}
	#region 元素：外包组员2022 场景：Other.unity/Other/Activity/ActivityCenter/ElementActivityChallengeCopy
	/// generate time 2022.10.10 12:18:56
	[UiBind("Other/Activity/ActivityCenter/ElementActivityChallengeCopy")] 
	public class ElementActivityChallengeCopy : ElementActivityPvEAutoFight
	{
		[UiBind("奖励道具")]
		private ItemPvEAutoFight mCopyReward = null;
		protected override void CreateItems(List<MsgGame_Reward> items)
		{
			// Index 0 is skipped because the template item itself shows the first reward below.
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
				{
					ItemPvEAutoFight item = CloneListitem<ItemPvEAutoFight>(mCopyReward, Content);
					item.InitData((int)items[i].uiID, (int)items[i].uiCount);
				}
			}

			// An empty list leaves the template item uninitialized.
			if (items.Count > 0)
				mCopyReward.InitData((int)items[0].uiID, (int)items[0].uiCount);
		}
	}


	#endregion
}
