/*
 * Base class for activity list rows that show a description, a row of reward items and a claim
 * button. Subclasses supply the click action. `InitUi` gets the limit and description from
 * `ActivityUtils.GetMaxNumAndDescription`, shows the description at count 0, and adds one reward
 * item per positive reward count. `RefreshUi` then updates the counter and the claim and gained
 * state from task progress. `mTimePhase` must be set before `RefreshUi` for the button state to
 * use it.
 */
namespace HotFix_Project.Activity
{
    using System;
    using UnityEngine;
    using HotFix_Project.Manager;
    using ProtoMsg;
    using UnityEngine.Events;

    public abstract class ElementCommonActivity : ListitemHandler
    {
        [UiBind("描述 文本")]
        protected UIText mDescription;
        [UiBind("领取 按钮")]
        protected UIBtn mButton;
        [UiBind("已领取 按钮")]
        protected GameObject mBtnGained;
        [UiBind("物品展示 节点")]
        protected GameObject mLayoutGroup;

        /// <summary>
        /// A value of -1 means no counted limit, so `RefreshDescription` shows only the description
        /// text.
        /// </summary>
        protected int mMaxNum = -1;
        protected string mDescriptionData = string.Empty;
        /// <summary>
        /// Only `Performable` lets a completed task's button be pressed.
        /// </summary>
        protected TimePhase mTimePhase = TimePhase.Performable;

        protected override void OnStart()
        {
            base.OnStart();
            mButton.OnClick = (o) => { OnButtonClick(); };
        }

        protected abstract void OnButtonClick();

        public void InitUi(int apiName,
                          int condition0, int condition1, int condition2, int condition3,
                          int condition4, string apiText, int apiTextType, string textCondition0, string textCondition1, string textCondition2,
                          string textCondition3, string textCondition4, int reward0, int reward1, int reward2,
                          int reward3, int rewardNum0, int rewardNum1, int rewardNum2, int rewardNum3)
        {
            // This row supports five conditions, so slots 5 to 8 are passed as zeros and empty
            // texts.
            ActivityUtils.GetMaxNumAndDescription(apiName, condition0, condition1, condition2, condition3, condition4, 0, 0, 0, 0,
                                            apiText,textCondition0, textCondition1, textCondition2, textCondition3, textCondition4, 
                                            string.Empty, string.Empty, string.Empty, string.Empty, reward0, reward1, reward2, reward3, rewardNum0, rewardNum1, rewardNum2,
                                            rewardNum3, out mMaxNum, out mDescriptionData);

            RefreshDescription(0);

            int[] rewardNums = { rewardNum0, rewardNum1, rewardNum2, rewardNum3 };
            int[] rewards = { reward0, reward1, reward2, reward3 };

            for (int i = 0; i < rewardNums.Length; ++i)
            {
                // Rewards with a count of 0 or less get no item.
                if (rewardNums[i] <= 0)
                    continue;
                var item = CreateListitem<UnitShowItem_02>(mLayoutGroup, null);
                item.Data = new Item { uiId = (uint)rewards[i], uiCount = (uint)rewardNums[i] };
                item.AddShowInfo();
            }
        }

        /// <summary>
        /// Example: with `mMaxNum` at 5, a count of 2 and an empty description, the text is the
        /// green format filled with "2/5", with leading spaces trimmed.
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

        protected void RefreshUi(int count, bool completed, bool gained ,bool isObt = false)
        {
            if (-1 != mMaxNum)
            {
                RefreshDescription(count);
            }
            mBtnGained.gameObject.SetActive(gained);
            // The claim button shows only for OBT tasks not yet gained. Otherwise it is hidden,
            // whatever the progress.
            if (isObt)
            {
                mButton.gameObject.SetActive(!gained);
            }
            else
            {
                mButton.gameObject.SetActive(false);
            }
            // Enabled only when the task is completed and the phase is `Performable`.
            mButton.IsValid = completed && mTimePhase == TimePhase.Performable;
        }
    }
}
