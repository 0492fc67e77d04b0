/*
 * One day cell in the National Day sign-in calendar. InitData wires the sign button, fills up to
 * four reward slots from the base class's reward and count lists, and sets the day label. Refresh
 * then switches the grey, expired, signed and today overlays by comparing this cell's LoginTime
 * with the current day.
 */
using ProtoBuf;
using ProtoMsg;
using System;
using System.Linq;
using UnityEngine;


namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/NationalDay2020/ElementNationalDaySign")]
    public class ElementNationalDaySign : BaseElementSign
	{
        [UiBind("天数")]
        private UIText Day;
        [UiBind("当天节点")]
        private GameObject CurNode;
        [UiBind("非当天节点")]
        private GameObject UnCurNode;

        [UiBind("奖励节点1")]
        private UIImage Reward1;
        [UiBind("奖励节点2")]
        private UIImage Reward2;
        [UiBind("奖励节点3")]
        private UIImage Reward3;
        [UiBind("奖励节点4")]
        private UIImage Reward4;

        [UiBind("灰色节点")]
        private GameObject Black;
        [UiBind("过期节点")]
        private GameObject Expired;
        [UiBind("碎片节点1")]
        private GameObject Unit1;
        [UiBind("碎片节点2")]
        private GameObject Unit2;
        [UiBind("碎片节点3")]
        private GameObject Unit3;
        [UiBind("碎片节点4")]
        private GameObject Unit4;

        private UIImage[] ImgRewards;
        private GameObject[] Units;


        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);
            this.BtnSign.UIOnClick(btn =>
            {
                // Once the activity is gone from the manager, a click shows a finished-activity
                // tip and does not sign.
                if (Manager.Hf_ActivityManager.Instance.NationalDay2020 == null)
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);
                    return;
                }
                // Only an unsigned day calls the sign callback, passing its LoginTime and two
                // nulls.
                if(!this.mData.Signed)
                    action(this.mData.Data.LoginTime,null,null);
            });
            
            ImgRewards = new UIImage[] { Reward1, Reward2, Reward3, Reward4 };
            Units = new GameObject[] { Unit1, Unit2, Unit3, Unit4 };

            this.Day.text = string.Format(TEXT.Activity_Sign_Day, this.mData.Data.LoginTime);
            for (int i = 0; i < ImgRewards.Length; i++)
            {
                // With three rewards, slots 1 to 3 get an icon, a count label and the unit marker,
                // and slot 4's parent node is hidden. mCounts must be at least as long as
                // mRewards.
                if (i < mRewards.Count)
                {
                    ActivityUtils.RewardUiSet(ImgRewards[i], mRewards[i], mCounts[i]);
                    ImgRewards[i].transform.Find("Img_").Find("Lbl_").GetComponent<UIText>().text = mCounts[i];
                    Units[i].SetActive(ActivityUtils.ShowUnitIcon(mRewards[i]));
                }
                else
                {
                    // The whole parent is hidden, not just the image, so an unused slot leaves no
                    // empty frame.
                    ImgRewards[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }

        public override void Refresh(int curDay, object param = null)
        {
            base.Refresh(curDay,param);
            
            // Example with LoginTime 2 and curDay 3. An unsigned cell shows grey and expired. A
            // signed cell shows grey and the signed mark but not expired. A cell for today or a
            // later day turns grey only once it is signed.
            this.Black.SetActive(this.mData.Data.LoginTime < curDay || this.mData.Signed);
            this.Expired.SetActive(this.mData.Data.LoginTime < curDay && !this.mData.Signed);
            this.Signed.SetActive(this.mData.Signed);
            this.UnCurNode.SetActive(!(this.mData.Data.LoginTime == curDay));
            this.CurNode.SetActive(this.mData.Data.LoginTime == curDay);
            // Item tips are attached only to cells for days after the current day.
            if(this.mData.Data.LoginTime > curDay)
            {
                for (int i = 0; i < mRewards.Count; i++)
                {
                    ActivityUtils.ShowItemTips(ImgRewards[i].gameObject, mRewards[i], mCounts[i]);
                }
            }
        }
    }
}
