/*
 * Renders one row of the cumulative-spend list: the cost icon, the required amount, up to three
 * reward slots with their markers, a progress bar and a claim button. InitData fills the static
 * content once from the mission data and the inherited mRewards and mCounts lists. Refresh then
 * updates progress and claimed state from the server mission message, and it relies on the arrays
 * built in InitData, so InitData must run first.
 */
using System;
using MessageMsg;
using UI;
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    [UiBindType("Other/Activity/NationalDay2020/ElementNationalDayCost")]
    public class ElementNationalDayCost : BaseElementTask
    {
        [UiBind("累计消耗Icon")] private UIImage CostIcon;
        [UiBind("累计消耗价格")] private UIText CostPrice;
        [UiBind("累计消耗进度")] private UIText CostProgress;
        [UiBind("奖励1")] private UIImage Reward1;
        [UiBind("奖励2")] private UIImage Reward2;
        [UiBind("奖励3")] private UIImage Reward3;

        [UiBind("预览标志1")] protected GameObject PreviewMark1;
        [UiBind("预览标志2")] protected GameObject PreviewMark2;
        [UiBind("预览标志3")] protected GameObject PreviewMark3;
        [UiBind("角标1")] protected UIImage ImgCornerMark1;
        [UiBind("角标2")] protected UIImage ImgCornerMark2;
        [UiBind("角标3")] protected UIImage ImgCornerMark3;

        [UiBind("碎片1")] private GameObject UnitIcon1;
        [UiBind("碎片2")] private GameObject UnitIcon2;
        [UiBind("碎片3")] private GameObject UnitIcon3;

        [UiBind("进度条")] private UIImage ProgressBar;
        /// <summary>
        /// Last progress value read in Refresh; it is also the numerator of the bar fill.
        /// </summary>
        private int count = 0;
        private GameObject[] UnitIcons;
        private UIImage[] Rewards;
        private GameObject[] PreviewMarks;
        private UIImage[] ImgCornerMarks;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);
            // These four arrays are indexed together, so index i of each one always refers to the
            // same reward slot; their order must match the bound field numbering.
            Rewards = new[] { Reward1, Reward2, Reward3 };
            PreviewMarks = new[] { PreviewMark1, PreviewMark2, PreviewMark3 };
            ImgCornerMarks = new UIImage[] { ImgCornerMark1, ImgCornerMark2, ImgCornerMark3 };
            UnitIcons = new GameObject[] { UnitIcon1, UnitIcon2, UnitIcon3 };

            // ConValue is parsed as the id of the spent item, and int.Parse throws if the
            // configured value is not numeric.
            CostIcon.UISetProp(int.Parse(mData.Data.ConValue));
            CostPrice.text = mData.Data.Count.ToString();
            // A click claims only when the activity still exists in the manager, a callback was
            // supplied, and the mission is completed but not yet gained; if the activity is gone,
            // a finished tip is shown instead.
            BtnGain.OnClick = (btn) =>
            {
                if (Hf_ActivityManager.Instance.NationalDay2020 == null)
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
                }
                else
                {
                    if (action != null)
                    {
                        if (mData.MsgMission != null && mData.MsgMission.bCompleted && !mData.MsgMission.bGained)
                        {
                            action(mData.Data.TaskID, null, null);
                        }
                    }
                }
            };
            // Every slot's parent is hidden first, so slots beyond the reward count stay hidden
            // when fewer than three rewards are configured.
            for (var i = 0; i < Rewards.Length; i++)
            {
                Rewards[i].gameObject.transform.parent.gameObject.SetActive(false);
            }
            // Each reward needs a slot, so mRewards can hold at most three entries and mCounts at
            // least as many as mRewards.
            for (var i = 0; i < mRewards.Count; i++)
            {
                Rewards[i].transform.parent.gameObject.SetActive(true);
                Rewards[i].UISetProp(mRewards[i]);
                // The count label is found by the child path Img_/Lbl_ under the reward image, so
                // the prefab must keep that hierarchy.
                Rewards[i].transform.Find("Img_").Find("Lbl_").GetComponent<UIText>().text = mCounts[i];
                var propDataInfo = TableManager.GetPropDataInfo(mRewards[i]);
                // The preview mark appears only when SpecialTips is exactly 1.
                PreviewMarks[i].SetActive(propDataInfo.SpecialTips == 1);
                // The index is copied so that each click closure keeps its own slot rather than
                // the final loop value.
                int index = i;
                Rewards[i].gameObject.UIOnClick((btn) =>
                {
                    // The item tip opens only for positive reward ids.
                    if (mRewards[index] > 0)
                        PageExpressTip.ShowExpressTip(mRewards[index]);
                });
                UnitIcons[i].SetActive(ActivityUtils.ShowUnitIcon(mRewards[i]));

                // The corner mark is shown and its sprite loaded only when CornerIcon is
                // non-empty; otherwise it stays hidden.
                ImgCornerMarks[i].gameObject.SetActive(!string.IsNullOrEmpty(propDataInfo.CornerIcon));
                if (!string.IsNullOrEmpty(propDataInfo.CornerIcon))
                    ImgCornerMarks[i].UISet(propDataInfo.CornerIcon, ResType.Props);
            }
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // With no server mission message, progress counts as 0.
            count = mData.MsgMission == null ? 0 : (int)mData.MsgMission.uiCount;
            CostProgress.text = $"{count}/{mData.Data.Count}";
            Gained.SetActive(mData.MsgMission != null && mData.MsgMission.bGained);
            // The button stays visible until the reward is gained, including while the mission is
            // incomplete; the click handler decides whether anything is claimed.
            BtnGain.gameObject.SetActive(mData.MsgMission == null || !mData.MsgMission.bGained);
            // The cast avoids integer division: 150 spent of 300 required gives a fill of 0.5.
            ProgressBar.fillAmount = (float)count / mData.Data.Count;
        }
    }

}
