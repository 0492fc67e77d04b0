/*
 * Shows one day of the Aegis sign-in calendar. InitData wires the sign button and fills up to four
 * reward slots, writing the same rewards into both the yellow and the red set. Refresh then shows
 * the yellow set for the current day and the red set for other days. It also marks past unsigned
 * days as expired and greys the cell once it is signed.
 */
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Aegis/ElementAegisSign")]
    public class ElementAegisSign : BaseElementSign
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

        /// <summary>
        /// Both arrays line up with mRewards and mCounts by index, slot i showing reward i.
        /// </summary>
        GameObject[] YellowRewards;

        GameObject[] RedRewards;

        ActivitySignCommon Sign;

        public override void InitData(BaseActivityFunctionData data, System.Action<int, System.Action, System.Action> action, object param = null)
        {
            base.InitData(data, action, param);
            // The sign component arrives through param, and PageActivityAegisSign passes it when
            // it creates each element.
            Sign = param as ActivitySignCommon;
            // Clicking signs only while this day is unsigned, sending its LoginTime as the day to
            // sign.
            BtnSign.UIOnClick(btn => { if (!mData.Signed) { Sign.Sign(mData.Data.LoginTime); } });
            
            YellowRewards = new GameObject[] { YellowReward1, YellowReward2, YellowReward3, YellowReward4 };
            RedRewards = new GameObject[] { RedReward1, RedReward2, RedReward3, RedReward4 };
            // There are four slots per colour, so mRewards must not have more than four entries;
            // mCounts is read at the same index.
            for (int i = 0; i < mRewards.Count; i++)
            {
                SetRewardData(YellowRewards[i], mRewards[i], mCounts[i]);
                SetRewardData(RedRewards[i], mRewards[i], mCounts[i]);
            }
            // Hides the slots past the last reward, so two rewards leave slots 3 and 4 hidden in
            // both colours.
            for (int i = mRewards.Count; i < YellowRewards.Length; i++)
            {
                YellowRewards[i].gameObject.SetActive(false);
                RedRewards[i].gameObject.SetActive(false);
            }
            TxtCurDay1.text = string.Format(TEXT.Activity_Sign_Day, mData.Data.LoginTime);
            DoubleNode.SetActive(mData.Data.PermitFactor>0);
        }

        /// <summary>
        /// Finds child nodes by name, so the prefab must contain Img_, Lbl_, icon (1), icon_see and
        /// CornerIcon. Types 6 and 8 show the icon (1) marker, SpecialTips 1 shows icon_see, and a
        /// corner image from the Props set is loaded only when CornerIcon is not empty.
        /// </summary>
        void SetRewardData(GameObject obj, int propId, int count = 0)
        {
            var img = obj.transform.Find("Img_").GetComponent<UIImage>();
            img.UISetProp(propId);
            var text = obj.transform.Find("Lbl_").GetComponent<UIText>();
            text.text = count;
            var data = TableManager.GetPropDataInfo(propId);
            obj.transform.Find("icon (1)").gameObject.SetActive(data.type == 6 || data.type == 8);
            obj.transform.Find("icon_see").gameObject.SetActive(data.SpecialTips == 1);
            var cornerMark = obj.transform.Find("CornerIcon").gameObject;
            cornerMark.SetActive(!string.IsNullOrEmpty(data.CornerIcon));
            if (!string.IsNullOrEmpty(data.CornerIcon))
                cornerMark.GetComponent<UIImage>().UISet(data.CornerIcon,"Props");
            ActivityUtils.ShowItemTips(obj, propId, count);
        }

        public override void Refresh(int curDay, object param = null)
        {
            base.Refresh(curDay, param);
            RedNode.SetActive(curDay != mData.Data.LoginTime);
            YellowNode.SetActive(curDay == mData.Data.LoginTime);
            // With curDay 5, a day whose LoginTime is 3 shows red and is marked expired when
            // unsigned, while LoginTime 5 shows yellow.
            TimeOut.SetActive(mData.Data.LoginTime < curDay && !mData.Signed);
            if (mData.Signed)
            {
                // Greying is applied here but never undone, so a cell stays grey once it has been
                // signed.
                base.gameObject.UISetGreyExceptSpecialy("signed");
            }
        }

    }
}
