/*
 * Builds the challenge-copy page for the activity held by the manager, with a first panel for
 * challenge 0 and an optional second panel for challenge 1. InitChallengeCopy sets the copy name,
 * banner, derived time text and name. It reads each challenge's cost item from its "id#cost"
 * ItemID, fills the reward rows, and binds the one-run and ten-run buttons to FightCopy.
 * UpdateGundamCD and UpdatePilotCD drive each panel's cooldown display; they start a repeating
 * one-second UpdateTime timer while a cooldown runs and cancel it once neither panel needs it.
 * Clear, also run on close, cancels the timer and unhooks OnRefresh.
 */
using Hotfix_RPC.Script;
using HotFix_Project.Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
	public class PageActivityCenter_ChallengeCopy : ListitemHandler
	{
		[UiBindAttribute("活动时间")]
		private UIText mTimeTxt;
		[UiBindAttribute("活动提示")]
		private UIBtn mRuleBtn;
		[UiBindAttribute("banner图")]
		private UIImage mBannerImg;
		[UiBindAttribute("活动名字")]
		private UIText mNameTxt;
		[UiBindAttribute("banner名称图")]
		private UIImage mBannerTitleImg;
		[UiBindAttribute("机甲活动")]
		private GameObject mGundamCopyNode;
		[UiBindAttribute("机甲活动奖励")]
		private GameObject mGundamCopyRewardContainer;
		[UiBindAttribute("机甲活动奖励道具")]
		private ItemPvEAutoFight mGundamCopyReward;
		[UiBindAttribute("机甲活动CD时间")]
		private UIText mGundamCopyCDTimeTxt;
		[UiBindAttribute("机甲活动标题")]
		private UIText mGundamCopyTitleTxt;
		[UiBindAttribute("机甲活动一次文本")]
		private UIText mGundamCopyOneTimeTxt;
		[UiBindAttribute("机甲活动一次按钮")]
		private UIBtn mGundamCopyOneBtn;
		[UiBindAttribute("机甲活动十次文本")]
		private UIText mGundamCopyTenTimeTxt;
		[UiBindAttribute("机甲活动十次按钮")]
		private UIBtn mGundamCopyTenBtn;
		[UiBindAttribute("机甲活动道具")]
		private GameObject mGundamPropNode;
		[UiBindAttribute("机甲活动道具Icon")]
		private UIImage mGundamPropIcon;
		[UiBindAttribute("机甲活动道具数量")]
		private UIText mGundamPropCount;
		[UiBindAttribute("机师活动")]
		private GameObject mPilotCopyNode;
		[UiBindAttribute("机师活动奖励")]
		private GameObject mPilotCopyRewardContainer;
		[UiBindAttribute("机师活动奖励道具")]
		private ItemPvEAutoFight mPilotCopyReward;
		[UiBindAttribute("机师活动CD时间")]
		private UIText mPilotCopyCDTimeTxt;
		[UiBindAttribute("机师活动标题")]
		private UIText mPilotCopyTitleTxt;
		[UiBindAttribute("机师活动一次文本")]
		private UIText mPilotCopyOneTimeTxt;
		[UiBindAttribute("机师活动一次按钮")]
		private UIBtn mPilotCopyOneBtn;
		[UiBindAttribute("机师活动十次文本")]
		private UIText mPilotCopyTenTimeTxt;
		[UiBindAttribute("机师活动十次按钮")]
		private UIBtn mPilotCopyTenBtn;
		[UiBindAttribute("机师活动道具")]
		private GameObject mPilotPropNode;
		[UiBindAttribute("机师活动道具Icon")]
		private UIImage mPilotPropIcon;
		[UiBindAttribute("机师活动道具数量")]
		private UIText mPilotPropCount;

		/// <summary>
		/// Cost item id and per-run cost parsed from the first challenge's ItemID. The second pair
		/// holds the same for the second challenge.
		/// </summary>
		private int mFirId = 0, mFirCount = 0;
		private List<ItemPvEAutoFight> mGundamRewards = new List<ItemPvEAutoFight>();
		private int mSecId = 0, mSecCount = 0;
		private List<ItemPvEAutoFight> mPilotRewards = new List<ItemPvEAutoFight>();

		/// <summary>
		/// Each flag becomes true once that panel no longer needs the timer. Each free-time field
		/// remembers the cooldown start already announced to the result dialog, so SetFree fires
		/// once per cooldown.
		/// </summary>
		private bool mIsCloseGundamCD = false;
		private long mGundamFreeTime = 0;
		private bool mIsClosePilotCD = false;
		private long mPilotFreeTime = 0;

		public void InitChallengeCopy(string copyName)
		{
			if (Hf_ActivityManager.Instance.ChallengeCopy == null)
				return;

			// Clear cancels any running timer and the old OnRefresh before rebinding, so reopening
			// the page does not stack timers.
			Clear();

			// The timer is cancelled only when both flags are true, so each cooldown update must
			// set its own flag.
			mIsCloseGundamCD = false;
			mIsClosePilotCD = false;

			mRuleBtn.OnClick = ShowActivityRule;

			Hf_ActivityManager.Instance.ChallengeCopy.Challenge.CopyName = copyName;

			mBannerImg.UISet(Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.Banner);

			mBannerTitleImg.UISet(Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.BannerTitle);

			// The shown time copies the activity's time record but replaces the date, time and day
			// count with values taken from the main data's StartTime and EndTime.
			var tempTime = new ProtoMsg.MsgGame_ActivityTime
			{
				nClock = Hf_ActivityManager.Instance.ChallengeCopy.Time.nClock,
				strServerTime = Hf_ActivityManager.Instance.ChallengeCopy.Time.strServerTime,
				uiModuleID = Hf_ActivityManager.Instance.ChallengeCopy.Time.uiModuleID,
				uiActivityID = Hf_ActivityManager.Instance.ChallengeCopy.Time.uiActivityID,
				uiRuleType = Hf_ActivityManager.Instance.ChallengeCopy.Time.uiRuleType,
				uiServerType = Hf_ActivityManager.Instance.ChallengeCopy.Time.uiServerType,
			};

			// StartTime must hold a date and a time separated by one space. A span of 6 days 23
			// hours gives uiDay 6, because TimeSpan.Days truncates.
			var tempSplit = Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.StartTime.Split(' ');

			tempTime.strDate = tempSplit[0];
			tempTime.strTime = tempSplit[1];
			tempTime.uiDay = (uint)(DateTime.Parse(Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.EndTime) -
				DateTime.Parse(Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.StartTime)).Days;

			mTimeTxt.text = ActivityUtils.GetActivityTime(tempTime);

			// GundamID in the main data is a prop id; it is converted before the name key is built
			// from the table's Info plus "_NAME".
			var gundamId = (int)ItemManager.Instance.PropId2GundamId((uint)Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.GundamID);
			mNameTxt.text = TEXT.Get(TableManager.GetGundam(gundamId, 0).Info + "_NAME");

			// The rule button is shown only when the rule text resolves to a non-empty string.
			mRuleBtn.gameObject.SetActive(!string.IsNullOrEmpty(TEXT.Get(Hf_ActivityManager.Instance.ChallengeCopy.Data.Rule)));

			UpdateGundamCD();
			// The first challenge must exist, and its ItemID must parse as "id#cost" or int.Parse
			// throws.
			var firstSpend = Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[0].Data.ItemID.Split('#');
			mFirId = int.Parse(firstSpend[0]);
			mFirCount = int.Parse(firstSpend[1]);
			UIExtension.UISetProp(mGundamPropIcon, mFirId);
			CreateRewards(Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[0].Data.RewardShow, mGundamCopyRewardContainer, mGundamRewards, mGundamCopyReward);
			mGundamCopyTitleTxt.text = TEXT.Get(Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[0].Data.LevelName);
			mGundamCopyOneBtn.OnClick = (btn) => FightCopy(1, Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[0], mFirId, mFirCount);
			mGundamCopyTenBtn.OnClick = (btn) => FightCopy(10, Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[0], mFirId, mFirCount);

			// The second panel and its prop counter are shown only when a second challenge exists;
			// otherwise both are hidden.
			if (Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas.Count > 1)
			{
				UpdatePilotCD();
				var secondSpend = Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[1].Data.ItemID.Split('#');
				mSecId = int.Parse(secondSpend[0]);
				mSecCount = int.Parse(secondSpend[1]);
				UIExtension.UISetProp(mPilotPropIcon, mSecId);
				CreateRewards(Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[1].Data.RewardShow, mPilotCopyRewardContainer, mPilotRewards, mPilotCopyReward);
				mPilotCopyTitleTxt.text = TEXT.Get(Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[1].Data.LevelName);
				mPilotCopyOneBtn.OnClick = (btn) => FightCopy(1, Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[1], mSecId, mSecCount);
				mPilotCopyTenBtn.OnClick = (btn) => FightCopy(10, Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[1], mSecId, mSecCount);

				if (!mPilotCopyNode.activeSelf)
				{
					mPilotCopyNode.SetActive(true);
					mPilotPropNode.SetActive(true);
				}
			}
			else
			{
				mPilotCopyNode.SetActive(false);
				mPilotPropNode.SetActive(false);
			}

			// Server refreshes of the challenge data rerun both cooldown updates.
			Hf_ActivityManager.Instance.ChallengeCopy.Challenge.OnRefresh = UpdateTime;

			UpdateSpendCount();
		}

		/// <summary>
		/// Shows the held amount of each cost item and the ten-run label. The second panel is
		/// touched only after a second cost id has been parsed (mSecId &gt; 0).
		/// </summary>
		public void UpdateSpendCount()
		{
			int firCount = (int)ItemManager.Instance.GetItemCount(mFirId);
			mGundamPropCount.text = firCount;
			mGundamCopyTenTimeTxt.text = string.Format(TEXT.Activity_Challenge_AutoFight, 10);

			if (mSecId > 0)
			{
				int count = (int)ItemManager.Instance.GetItemCount(mSecId);
				mPilotPropCount.text = count;
				mPilotCopyTenTimeTxt.text = string.Format(TEXT.Activity_Challenge_AutoFight, 10);
			}
		}

		/// <summary>
		/// Fills a reward row from "id#value|id#value" text and reuses item views. The template
		/// firReward is slot 0, extra slots are cloned from it into the container, and slots left
		/// over from a longer earlier list are hidden. For example, three rewards over an empty
		/// list give the template plus two clones; a later call with two rewards updates two slots
		/// and hides the third.
		/// </summary>
		private void CreateRewards(string allRewards, GameObject container, List<ItemPvEAutoFight> rewardItems, ItemPvEAutoFight firReward)
		{
			var rewards = allRewards.Split('|');

			for (int i = 0, max = Mathf.Max(rewards.Length, rewardItems.Count); i < max; i++)
			{
				if (i < rewards.Length)
				{
					if (i == 0 && rewardItems.Count == 0)
					{
						rewardItems.Add(firReward);
					}
					else
					{
						var items = rewards[i].Split('#');

						if (i >= rewardItems.Count)
						{
							ItemPvEAutoFight temp = ILCloneListitem<ItemPvEAutoFight>(firReward, typeof(ItemPvEAutoFight).FullName, container, null);

							temp.InitData(int.Parse(items[0]), items[1]);

							rewardItems.Add(temp);
						}
						else
						{
							rewardItems[i].InitData(int.Parse(items[0]), items[1]);
							rewardItems[i].gameObject.SetActive(true);
						}
					}
				}
				else
					rewardItems[i].gameObject.SetActive(false);
			}

			// On the first call the loop only adds the template as slot 0 without initialising it,
			// so it is set here.
			if (rewards.Length != 0)
			{
				var tempItems = rewards[0].Split('#');
				firReward.InitData(int.Parse(tempItems[0]), tempItems[1]);
			}
		}

		private void ShowActivityRule(UIBtn btn)
		{
			GameUi.Instance.CreatePanel<PageCommonTip>(new PageCommonTip.TipData { Title = TEXT.Activity_Tips_Detalis, Content = TEXT.Get(Hf_ActivityManager.Instance.ChallengeCopy.Data.Rule)});
		}

		/// <summary>
		/// Sets the first panel's cooldown state from challenge 0. A free count shows the free
		/// label, and a cooldown start of 0 shows the normal one-run label. Otherwise the end is
		/// start plus FreeTime: once now reaches it the run is free; before that, the remaining
		/// seconds are shown and the timer is started.
		/// </summary>
		private void UpdateGundamCD()
		{
			ActivityChallengeCommonData temp = Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[0];

			if (temp.FreeCount != 0)
			{
				mGundamCopyCDTimeTxt.text = "";
				mGundamCopyOneTimeTxt.text = TEXT.UI_BUT_TIP_FREE;
				mIsCloseGundamCD = true;
				CheckCloseCD();
			}
			else
			{
				if (temp.CopyFreeStartTime == 0)
				{
					mGundamCopyCDTimeTxt.text = "";
					mGundamCopyOneTimeTxt.text = string.Format(TEXT.Activity_Challenge_AutoFight, 1);
					mIsCloseGundamCD = true;
					CheckCloseCD();
				}
				else
				{
					var endTime = temp.CopyFreeStartTime + Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.FreeTime;
					var now = PlayerManager.Instance.CurServerSecond;

					if (now >= endTime)
					{
						mGundamCopyCDTimeTxt.text = "";
						mGundamCopyOneTimeTxt.text = TEXT.UI_BUT_TIP_FREE;
						mIsCloseGundamCD = true;
						CheckCloseCD();

						// A cooldown start is announced to an open result dialog only if it
						// differs from the last start remembered.
						if (temp.CopyFreeStartTime > 0 && mGundamFreeTime != temp.CopyFreeStartTime)
						{
							GameUi.Instance.GetPanel<DialogChallengeCopy>()?.SetFree(temp.Data.Level);

							mGundamFreeTime = temp.CopyFreeStartTime;
						}
					}
					else
					{
						// For example, start 1000, FreeTime 600 and now 1300 show 300 seconds of
						// wait.
						mGundamCopyCDTimeTxt.text = Utils.SecondWaitDayTime((uint)(endTime - now));
						mGundamCopyOneTimeTxt.text = string.Format(TEXT.Activity_Challenge_AutoFight, 1);

						// HasInvoke keeps each tick from registering a second repeating timer.
						if (!HasInvoke(UpdateTime))
							Invoke(UpdateTime, 1f, 1f);

						mIsCloseGundamCD = false;
					}
				}
			}
		}

		/// <summary>
		/// Same steps as UpdateGundamCD, for challenge 1 and the second panel's fields. With only
		/// one challenge it returns without changing anything.
		/// </summary>
		private void UpdatePilotCD()
		{
			if (Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas.Count == 1)
				return;

			ActivityChallengeCommonData temp = Hf_ActivityManager.Instance.ChallengeCopy.Challenge.Datas[1];

			if (temp.FreeCount != 0)
			{
				mPilotCopyCDTimeTxt.text = "";
				mPilotCopyOneTimeTxt.text = TEXT.UI_BUT_TIP_FREE;
				mIsClosePilotCD = true;
				CheckCloseCD();
			}
			else
			{
				if (temp.CopyFreeStartTime == 0)
				{
					mPilotCopyCDTimeTxt.text = "";
					mPilotCopyOneTimeTxt.text = string.Format(TEXT.Activity_Challenge_AutoFight, 1);
					mIsClosePilotCD = true;
					CheckCloseCD();
				}
				else
				{
					var endTime = temp.CopyFreeStartTime + Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.FreeTime;
					var now = PlayerManager.Instance.CurServerSecond;

					if (now >= endTime)
					{
						mPilotCopyCDTimeTxt.text = "";
						mPilotCopyOneTimeTxt.text = TEXT.UI_BUT_TIP_FREE;
						mIsClosePilotCD = true;
						CheckCloseCD();

						if (temp.CopyFreeStartTime > 0 && mPilotFreeTime != temp.CopyFreeStartTime)
						{
							GameUi.Instance.GetPanel<DialogChallengeCopy>()?.SetFree(temp.Data.Level);

							mPilotFreeTime = temp.CopyFreeStartTime;
						}
					}
					else
					{
						mPilotCopyCDTimeTxt.text = Utils.SecondWaitDayTime((uint)(endTime - now));
						mPilotCopyOneTimeTxt.text = string.Format(TEXT.Activity_Challenge_AutoFight, 1);
						if (!HasInvoke(UpdateTime))
							Invoke(UpdateTime, 1f, 1f);

						mIsClosePilotCD = false;
					}
				}
			}
		}

		/// <summary>
		/// Stops the timer only when both panels have finished counting down.
		/// </summary>
		private void CheckCloseCD()
		{
			if (mIsCloseGundamCD && mIsClosePilotCD && HasInvoke(UpdateTime))
				CancelInvoke(UpdateTime);
		}

		/// <summary>
		/// Timer tick and OnRefresh target. It re-evaluates both panels, which also decides whether
		/// the timer keeps running.
		/// </summary>
		private void UpdateTime()
		{
			UpdateGundamCD();
			UpdatePilotCD();
		}

		/// <summary>
		/// Checks and sends a run request for one challenge. hasFree uses the same rule as the
		/// cooldown display: a free count left, or an elapsed cooldown.
		/// </summary>
		private void FightCopy(int count, ActivityChallengeCommonData challenge, int spendId, int spendCount)
		{
			if (Hf_ActivityManager.Instance.ChallengeCopy == null)
				return;

			bool isFree = false;

			bool hasFree = challenge.FreeCount > 0 || (challenge.CopyFreeStartTime > 0 && PlayerManager.Instance.CurServerSecond >= challenge.CopyFreeStartTime + Hf_ActivityManager.Instance.ChallengeCopy.Challenge.MainData.FreeTime);

			// A single run uses the free run when one is available and then passes hasFree as
			// false to the dialog; otherwise it needs spendCount items. Ten runs never use the
			// free run and need spendCount times count items, so a cost of 3 needs 30.
			if (count == 1)
			{
				if (hasFree)
				{
					isFree = true;
					hasFree = false;
				}
				else
				{
					if (spendCount > ItemManager.Instance.GetItemCount(spendId))
					{
						PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get($"PROP_NAME_{spendId}")));
						return;
					}
				}
			}
			else
			{
				if (spendCount * count > ItemManager.Instance.GetItemCount(spendId))
				{
					PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get($"PROP_NAME_{spendId}")));
					return;
				}
			}

			// The result dialog is created only in the server callback. It receives the activity,
			// the level, the run count and whether a free run is still left.
			Hf_ActivityManager.Instance.ChallengeCopy.Challenge.ChallengeLevel(challenge.Data.Level, true, count, isFree, () => {
				GameUi.Instance.CreatePanel<DialogChallengeCopy>(new object[] { Hf_ActivityManager.Instance.ChallengeCopy, challenge.Data.Level, count, hasFree });
			});
		}

		protected override void OnClose()
		{
			base.OnClose();
			Clear();
		}

        /// <summary>
        /// Cancels the timer and, while the activity exists, removes its OnRefresh handler. It runs
        /// both at init and on close.
        /// </summary>
        public void Clear()
        {
			CancelInvoke(UpdateTime);

			if(Hf_ActivityManager.Instance.ChallengeCopy != null)
				Hf_ActivityManager.Instance.ChallengeCopy.Challenge.OnRefresh = null;
		}
	}
}
