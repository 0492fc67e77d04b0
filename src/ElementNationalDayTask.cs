/*
 * Renders one task row: the progress text and bar, up to three reward slots with eye, corner and
 * fragment markers, and a claim button. InitData builds the slot arrays and the static reward
 * content from the inherited reward lists. Refresh redraws progress and claimed state from the
 * server mission message, so it must follow InitData.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using MessageMsg;
using HotFix_Project.Manager;
namespace HotFix_Project.Activity
{
    [UiBindType("Other/Activity/NationalDay2020/ElementNationalDayTask")]
    public class ElementNationalDayTask : BaseElementTask
    {
        [UiBind("任务进度")] private UIText Progress;
        [UiBind("进度图片")] private UIImage ProgressBar;
        
        [UiBind("奖励节点1")] private UIImage Reward1;
        [UiBind("奖励节点2")] private UIImage Reward2;
        [UiBind("奖励节点3")] private UIImage Reward3;

        [UiBind("预览标志1")] private GameObject Eye1;
        [UiBind("预览标志2")] private GameObject Eye2;
        [UiBind("预览标志3")] private GameObject Eye3;

        [UiBind("角标1")] private UIImage ImgCornerMark1;
        [UiBind("角标2")] private UIImage ImgCornerMark2;
        [UiBind("角标3")] private UIImage ImgCornerMark3;

        [UiBind("碎片1")] private GameObject UnitIcon1;
        [UiBind("碎片2")] private GameObject UnitIcon2;
        [UiBind("碎片3")] private GameObject UnitIcon3;

        private UIImage[] ImgCornerMarks;
        private UIImage[] Rewards;
        private GameObject[] Eyes;
        private GameObject[] UnitIcons;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);
            Rewards = new UIImage[] { Reward1, Reward2, Reward3 };
            Eyes = new GameObject[] { Eye1, Eye2, Eye3 };
            ImgCornerMarks = new UIImage[] { ImgCornerMark1, ImgCornerMark2, ImgCornerMark3 };
            UnitIcons = new GameObject[] { UnitIcon1, UnitIcon2, UnitIcon3 };
            // Claiming happens only when the activity still exists, a callback was given, and the
            // mission is completed but not gained; if the activity is gone, a finished tip is
            // shown.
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

            // All three slots are visited: slots past the reward count are hidden, and the rest
            // are filled, so no slot is left in its prefab state.
            for (int i = 0; i < Rewards.Length; i++)
            {
                if (i >= mRewards.Count)
                {
                    Rewards[i].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    ActivityUtils.RewardUiSet(Rewards[i], mRewards[i], mCounts[i]);
                    // The count label sits at the child path Img_/Lbl_ below the reward image.
                    Rewards[i].transform.Find("Img_").Find("Lbl_").GetComponent<UIText>().text = mCounts[i];
                    var propDataInfo = TableManager.GetPropDataInfo(mRewards[i]);
                    // The eye marker is shown only when SpecialTips equals 1.
                    Eyes[i].SetActive(propDataInfo.SpecialTips == 1);
                    UnitIcons[i].SetActive(ActivityUtils.ShowUnitIcon(mRewards[i]));

                    // The corner sprite is loaded only when CornerIcon is non-empty, and the mark
                    // is hidden otherwise.
                    ImgCornerMarks[i].gameObject.SetActive(!string.IsNullOrEmpty(propDataInfo.CornerIcon));
                    if (!string.IsNullOrEmpty(propDataInfo.CornerIcon))
                        ImgCornerMarks[i].UISet(propDataInfo.CornerIcon, ResType.Props);
                }
            }
        }
        

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // A missing mission message counts as zero progress.
            uint curProgress = mData.MsgMission == null ? 0 : mData.MsgMission.uiCount;
            // The current count is wrapped in a colour tag, so 3 of 5 renders as
            // "<color=#fff43e>3</color>/5".
            Progress.text = $"<color=#fff43e>{curProgress}</color>/{mData.Data.Count}";
            bool finish = mData.MsgMission != null && mData.MsgMission.bGained;
            Gained.SetActive(finish);
            // Float division: 3 of 5 gives a fill of 0.6.
            ProgressBar.fillAmount = (float)curProgress / mData.Data.Count;
            // Refresh only hides the button once the reward is gained; it never switches the
            // button back on.
            if (mData.MsgMission != null && mData.MsgMission.bGained)
            {
                BtnGain.gameObject.SetActive(false);
            }
        }
    }
}
