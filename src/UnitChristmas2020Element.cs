/*
 * One day's cell in the sign grid, holding red and yellow copies of up to four rewards. Refresh
 * shows the yellow layout only on the current day and red otherwise. It also marks past unsigned
 * days as expired and greys out signed ones. Clicking the sign button on an unsigned day asks the
 * sign component passed as param to sign that day's LoginTime.
 */
using System;
using Framework;
using ProtoMsg;
using Table;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Christmas2020/UnitChristmas2020Element")]
    public class UnitChristmas2020Element : BaseElementSign
    {
        [UiBind("红色节点")]
        protected GameObject RedNode;

        [UiBind("黄色节点")]
        protected GameObject YellowNode;

        [UiBind("黄色奖励节点1")]
        protected GameObject YellowReward1;

        [UiBind("黄色奖励节点2")]
        protected GameObject YellowReward2;

        [UiBind("黄色奖励节点3")]
        protected GameObject YellowReward3;

        [UiBind("黄色奖励节点4")]
        protected GameObject YellowReward4;

        [UiBind("红色奖励节点1")]
        protected GameObject RedReward1;

        [UiBind("红色奖励节点2")]
        protected GameObject RedReward2;

        [UiBind("红色奖励节点3")]
        protected GameObject RedReward3;

        [UiBind("红色奖励节点4")]
        protected GameObject RedReward4;

        [UiBind("当日天数1")]
        protected UIText TxtCurDay1;

        [UiBind("通行证双倍节点")]
        protected GameObject DoubleNode;

        [UiBind("已过期节点")]
        protected GameObject TimeOut;


        private GameObject[] YellowRewards;
        private GameObject[] RedRewards;
        private ActivitySignCommon Sign;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);
            // The parameter is expected to be the ActivitySignCommon passed by the sign page; the
            // click handler below calls Sign on it.
            Sign = param as ActivitySignCommon;

            BtnSign.UIOnClick(btn =>
            {
                // Clicks on a day that is already signed do nothing.
                if (!mData.Signed)
                {
                    Sign.Sign(mData.Data.LoginTime);
                }
            });

            YellowRewards = new []
            {
                YellowReward1, YellowReward2, YellowReward3, YellowReward4
            };
            
            RedRewards = new []
            {
                RedReward1, RedReward2, RedReward3, RedReward4
            };

            // mRewards and mCounts are read by the same index, and each layout has only four
            // slots, so a day can show at most four rewards.
            for (int i = 0; i < mRewards.Count; i++)
            {
                SetRewardData(YellowRewards[i], mRewards[i], mCounts[i]);
                SetRewardData(RedRewards[i], mRewards[i], mCounts[i]);
            }

            // Unused slots are hidden in both layouts. For example, with 2 rewards, slots 2 and 3
            // of both red and yellow are deactivated.
            for (int i = mRewards.Count; i < YellowRewards.Length; i++)
            {
                YellowRewards[i].gameObject.SetActive(false);
                RedRewards[i].gameObject.SetActive(false);
            }

            TxtCurDay1.text = string.Format(TEXT.Activity_Sign_Day, mData.Data.LoginTime);
            // The double badge appears only when PermitFactor is positive.
            DoubleNode.SetActive(mData.Data.PermitFactor > 0);
        }

        private void SetRewardData(GameObject obj, int propId, int count = 0)
        {
            // The lookups depend on these exact child names in the reward prefab.
            var imgIcon = obj.transform.Find("Img_").GetComponent<UIImage>();
            imgIcon.UISetProp(propId);

            var num = obj.transform.Find("Lbl_").GetComponent<UIText>();
            num.text = count.ToString();

            var propData = TableManager.GetPropDataInfo(propId);
            obj.transform.Find("icon (1)").gameObject.SetActive(propData.type == 6 || propData.type == 8);
            obj.transform.Find("icon_see").gameObject.SetActive(propData.SpecialTips == 1);
            
            var cornerIcon = obj.transform.Find("CornerIcon").gameObject;
            // The corner icon is shown and loaded with "Props" only when the prop's CornerIcon
            // name is non-empty.
            cornerIcon.SetActive(!string.IsNullOrEmpty(propData.CornerIcon));
            if (!string.IsNullOrEmpty(propData.CornerIcon))
                cornerIcon.GetComponent<UIImage>().UISet(propData.CornerIcon, "Props");

            ActivityUtils.ShowItemTips(obj, propId, count);
        }

        public override void Refresh(int curDay, object param = null)
        {
            base.Refresh(curDay, param);

            // Example with curDay 3: day 3 shows yellow, while days 1 and 2 show red and are
            // marked expired if unsigned. Day 5 shows red but is not expired.
            RedNode.SetActive(curDay != mData.Data.LoginTime);
            YellowNode.SetActive(curDay == mData.Data.LoginTime);
            TimeOut.SetActive((mData.Data.LoginTime < curDay) && !mData.Signed);

            if (mData.Signed)
            {
                gameObject.UISetGreyExceptSpecialy("signed");
            }
        }
    }
}
