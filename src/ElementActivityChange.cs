/*
 * Shows one exchange row in the activity center. The row lists up to four required items with
 * owned and needed counts and shows one reward, and its button opens `DialogAchieveExchange` to
 * pick how many to redeem. `InitData` stores the activity and task and subscribes to the
 * activity's refresh. `InitUi` then builds the description, the required-item slots and the
 * reward. Each refresh recounts owned items through `RefreshUi`. That sets how many exchanges the
 * items allow in `mRewardNum`, enables the button only if every need is met, and swaps the claim
 * button for the "gained" marker once claimed.
 */
using System;
using System.Linq;
using UnityEngine;
using ProtoMsg;
using HotFix_Project.Manager;
using libx;


namespace HotFix_Project.Activity
{
    [UiBind("Other/Listitem/Notice/ElementActivityChange")]
    public class ElementActivityChange : ListitemHandler
    {
        [UiBind("描述 文本")] protected UIText mDescription;
        [UiBind("领取 按钮")] protected UIBtn mButton;
        [UiBind("已领取 按钮")] protected GameObject mBtnGained;

        [UiBind("奖励 绑点")] protected GameObject mRootReward;

        [UiBind("兑换1 绑点")] protected GameObject mRootCharge1;
        [UiBind("兑换1 数量红 文本")] protected UIText mRedNum1;
        [UiBind("兑换1 数量绿 文本")] protected UIText mGreenNum1;

        [UiBind("兑换2 绑点")] protected GameObject mRootCharge2;
        [UiBind("兑换2 数量红 文本")] protected UIText mRedNum2;
        [UiBind("兑换2 数量绿 文本")] protected UIText mGreenNum2;

        [UiBind("兑换3 绑点")] protected GameObject mRootCharge3;
        [UiBind("兑换3 数量红 文本")] protected UIText mRedNum3;
        [UiBind("兑换3 数量绿 文本")] protected UIText mGreenNum3;

        [UiBind("兑换4 绑点")] protected GameObject mRootCharge4;
        [UiBind("兑换4 数量红 文本")] protected UIText mRedNum4;
        [UiBind("兑换4 数量绿 文本")] protected UIText mGreenNum4;

        /// <summary>
        /// Limit on exchanges from `ActivityUtils.GetMaxNumAndDescription`. A value of -1 means no
        /// counted limit, and the description then shows no progress counter.
        /// </summary>
        private int mMaxNum = -1;
        protected string mDescriptionFormat = string.Empty;
        protected string mNumRedFormat = string.Empty;
        protected string mNumGreenFormat = string.Empty;
        protected string mDescriptionData = string.Empty;

        private Item mReward = null;
        /// <summary>
        /// Number of exchanges the owned items allow, recomputed on each refresh. It is passed to
        /// the dialog as the upper bound.
        /// </summary>
        private int mRewardNum = 0;
        private ActivityCenterActivity mActivity;
        private ActivityCenterTask mActivityTask;

        /// <summary>
        /// `mNeedNums` and `mNeedIds` are parallel arrays for the four exchange slots. An id of 0
        /// marks an unused slot.
        /// </summary>
        protected int[] mNeedNums;
        protected int[] mNeedIds;

        protected override void OnStart()
        {
            base.OnStart();
            mButton.OnClick = (o) => { OnButtonClick(); };
            // The prefab's starting text for the first red and green pair becomes the format for
            // all four pairs, with `{0}` as the owned count and `{1}` as the needed count.
            mNumRedFormat = mRedNum1.text as string;
            mNumGreenFormat = mGreenNum1.text as string;
        }

        protected override void OnClose()
        {
            base.OnClose();
            mActivity.OnRefresh -= OnRefresh;
        }

        /// <summary>
        /// Count passed to the dialog is the smallest of how many times the owned items allow, the
        /// limit, and the limit less times already done; e.g. limit 5, done 2, items for 10 gives
        /// 3. With no counted limit (-1) it is how many times the owned items allow.
        /// </summary>
        private void OnButtonClick()
        {
            GameUi.Instance.CreatePanel<DialogAchieveExchange>(new object[]{ mReward,
                                                                            -1 == mMaxNum ? mRewardNum : Math.Min(Math.Min(mRewardNum, mMaxNum), mMaxNum - mActivityTask.Count),
                                                                            (uint)mActivityTask.Data.TabID,
                                                                            (uint)mActivityTask.Data.Order}); 
        }

        public void InitUi(int apiName,int condition0, int condition1, int condition2, int condition3,
                          int condition4, int condition5, int condition6, int condition7, int condition8,
                          string apiText,string textCondition0, string textCondition1, string textCondition2,
                          string textCondition3, string textCondition4, string textCondition5, string textCondition6,
                          string textCondition7, string textCondition8, int reward0, int reward1, int reward2,
                          int reward3, int rewardNum0, int rewardNum1, int rewardNum2, int rewardNum3)
        {
            ActivityUtils.GetMaxNumAndDescription(apiName, condition0, condition1, condition2, condition3, condition4, condition5, condition6, condition7, condition8,
                                            apiText, textCondition0, textCondition1, textCondition2, textCondition3, textCondition4, textCondition5,
                                            textCondition6, textCondition7, textCondition8, reward0, reward1, reward2, reward3, rewardNum0, rewardNum1, rewardNum2,
                                            rewardNum3, out mMaxNum, out mDescriptionData);

            mDescription.text = mDescriptionData;

            // The needed item ids come from conditions 0, 3, 5 and 7, and their counts from
            // conditions 1, 4, 6 and 8. Condition 2 only reaches `GetMaxNumAndDescription`.
            mNeedIds = new int[] { condition0, condition3, condition5, condition7 };
            mNeedNums = new int[] { condition1, condition4, condition6, condition8 };

            var charges = new GameObject[] { mRootCharge1, mRootCharge2, mRootCharge3, mRootCharge4 };
            for (int i = 0; i < mNeedIds.Length; ++i)
            {
                if (mNeedIds[i] == 0)
                {
                    charges[i].SetActive(false);
                    continue;
                }
                else
                    charges[i].SetActive(true);
                var charge = CreateListitem<UnitShowItem_02>(charges[i], null);
                var rect = charge.transform;
                rect.pivot = new Vector2(0, 1);
                rect.anchorMin = new Vector2(0, 1);
                rect.anchorMax = new Vector2(0, 1);
                rect.anchoredPosition = Vector2.zero;
                // Puts the item icon first among the slot's children, so the count texts bound in
                // the slot draw on top of it.
                rect.SetAsFirstSibling();
                charge.Data = new Item { uiId = (uint)mNeedIds[i], uiCount = 0 };
                charge.AddShowInfo();
            }
            // Only `reward0` and `rewardNum0` are shown. The same `Item` is kept in `mReward` to
            // hand to the exchange dialog.
            var reward = CreateListitem<UnitShowItem_02>(mRootReward, null);
            var rectReward = reward.transform;
            rectReward.pivot = new Vector2(0, 1);
            rectReward.anchorMin = new Vector2(0, 1);
            rectReward.anchorMax = new Vector2(0, 1);
            rectReward.anchoredPosition = Vector2.zero;
            reward.Data = new Item { uiId = (uint)reward0, uiCount = (uint)rewardNum0 };
            mReward = reward.Data;
            reward.AddShowInfo();
        }

        public void InitData(ActivityCenterActivity activity,ActivityCenterTask task,TimePhase phase)
        {
            mActivity = activity;
            mActivityTask = task;
            // Subscribed with += and removed with -= in OnClose, so other rows keep theirs.
            mActivity.OnRefresh += OnRefresh;
            var apiInfo = Hf_ActivityManager.Instance.GetActivityCenterApiText(task.Data.ApiName);
            if (apiInfo == null)
            {
                DebugUtils.LogError("Not find ActivityCenterApiText : " + task.Data.ApiName);
                return;
            }
            InitUi(task.Data.ApiName,
                        task.Data.Condition0,
                        task.Data.Condition1,
                        task.Data.Condition2,
                        task.Data.Condition3,
                        task.Data.Condition4,
                        task.Data.Condition5,
                        task.Data.Condition6,
                        task.Data.Condition7,
                        task.Data.Condition8,
                        TEXT.Get(task.Data.ActivityText),
                        string.IsNullOrEmpty(apiInfo.Condition0) ? apiInfo.Condition0 : TEXT.Get(apiInfo.Condition0),
                        string.IsNullOrEmpty(apiInfo.Condition1) ? apiInfo.Condition1 : TEXT.Get(apiInfo.Condition1),
                        string.IsNullOrEmpty(apiInfo.Condition2) ? apiInfo.Condition2 : TEXT.Get(apiInfo.Condition2),
                        string.IsNullOrEmpty(apiInfo.Condition3) ? apiInfo.Condition3 : TEXT.Get(apiInfo.Condition3),
                        string.IsNullOrEmpty(apiInfo.Condition4) ? apiInfo.Condition4 : TEXT.Get(apiInfo.Condition4),
                        apiInfo.Condition5,
                        apiInfo.Condition6,
                        apiInfo.Condition7,
                        apiInfo.Condition8,
                        task.Data.Reward0,
                        task.Data.Reward1,
                        task.Data.Reward2,
                        task.Data.Reward3,
                        task.Data.RewardNum0,
                        task.Data.RewardNum1,
                        task.Data.RewardNum2,
                        task.Data.RewardNum3
                        );
            OnRefresh();
        }

        /// <summary>
        /// Three forms: with no limit, only the description. With no description, the green counter
        /// alone, trimmed of leading spaces. Otherwise, the description followed by the green
        /// counter. For example, a count of 2 and a limit of 5 give "2/5" in the green format.
        /// </summary>
        protected void RefreshDescription(int count)
        {
            if (-1 == mMaxNum)
            {
                mDescription.text = mDescriptionData;
            }
            else if (string.IsNullOrEmpty(mDescriptionData))
            {
                mDescription.text = string.Format(TEXT.Activity_Descripition_Green, string.Format("{0}/{1}", count, mMaxNum)).TrimStart(' ');
            }
            else
            {
                mDescription.text = string.Format(
                                string.Format("{0}{1}", mDescriptionData, TEXT.Activity_Descripition_Green),
                                string.Format("{0}/{1}", count, mMaxNum));
            }
        }

        private void OnRefresh()
        {
            RefreshUi(mActivityTask.Count,
                      mActivityTask.IsCompleted,
                      mActivityTask.IsGained);
        }

        protected void RefreshUi(int count, bool completed, bool gained)
        {
            if (-1 != mMaxNum)
            {
                RefreshDescription(count);
            }

            var numRed = new UIText[] { mRedNum1, mRedNum2, mRedNum3, mRedNum4 };
            var numGreen = new UIText[] { mGreenNum1, mGreenNum2, mGreenNum3, mGreenNum4 };

            var isValid = true;
            // Starts at the largest int so the first needed item sets the value. With no needed
            // items it stays at `int.MaxValue`.
            mRewardNum = int.MaxValue;

            for (int i = 0; i < mNeedIds.Length; ++i)
            {
                if (mNeedIds[i] == 0)
                    continue;
                var num = ItemManager.Instance.GetItemCount(mNeedIds[i]);
                numRed[i].text = string.Format(mNumRedFormat, num, mNeedNums[i]);
                numGreen[i].text = string.Format(mNumGreenFormat, num, mNeedNums[i]);
                // Red shows when the need is not met, green when it is, and only one of the pair
                // is visible.
                numRed[i].gameObject.SetActive(num < mNeedNums[i]);
                numGreen[i].gameObject.SetActive(num >= mNeedNums[i]);
                if (num < mNeedNums[i]) isValid = false;
                // Example: needing 3 and owning 10 allows 3 exchanges; also needing 2 and owning 5
                // allows 2, so `mRewardNum` is 2.
                mRewardNum = (int)Math.Min(mRewardNum, num / mNeedNums[i]);
            }

            mBtnGained.gameObject.SetActive(gained);
            mButton.gameObject.SetActive(!gained);
            // The button stays pressable only if every used slot has enough items.
            mButton.IsValid = isValid;
        }
    }
}
