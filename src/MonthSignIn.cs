using ProtoMsg;
using UnityEngine;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// One day of the activity centre's month sign-in. Today's day is signed by a tap, and a
    /// missed day that has a price can be repaired with ingots.
    /// </summary>
    [UiBind("Other/Listitem/Notice/MonthSignIn")]
    public class MonthSignIn : ListitemHandler
    {
        [UiBind("日期 文本")]
        UIText mDay;
        [UiBind("今日 节点")]
        GameObject mToday;
        [UiBind("已签到 节点")]
        GameObject mGained;
        [UiBind("VIP 节点")]
        GameObject mVip;
        [UiBind("签到 按钮")]
        UIBtn mSign;
        [UiBind("补签 按钮")]
        UIBtn mRepair;
        [UiBind("补签价格 文本")]
        UIText mRepairPrice;

        ActivityCenterMonthSignIn mData;

        /// <summary>
        /// index is the day's position in the list, counted from 0; the day shown comes from the
        /// data's date.
        /// </summary>
        public void InitData(int index, ActivityCenterMonthSignIn data)
        {
            mData = data;
            mData.OnRefresh += Refresh;
            mSign.OnClick = (btn) => Sign(mData.Data.YTD);
            mRepair.OnClick = (btn) => Repair(mData.Data.YTD, false, mData.Price.Price);
            Refresh();
        }

        void Refresh()
        {
            mDay.text = mData.day;
            mToday.SetActive(mData.today);
            mGained.SetActive(mData.IsGained);
            mVip.SetActive(mData.IsVipOrSvip);
            mSign.gameObject.SetActive(mData.HasBonus());
            // Only a missed past day with a price can be repaired, the same days the page's
            // repair-all button adds up.
            bool repairable = mData.Price != null && !mData.IsGained && mData.TimePhase == TimePhase.Expired;
            mRepair.gameObject.SetActive(repairable);
            if (repairable)
            {
                mRepairPrice.text = mData.Price.Price;
            }
            var page = GameUi.Instance.GetPanel<PageActivityCenter>();
            if (page != null)
            {
                page.OnRefreshRepairButton();
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            if (mData != null)
            {
                mData.OnRefresh -= Refresh;
            }
        }

        /// <summary>
        /// Signs today's day; the server answers with the Signed push.
        /// </summary>
        static void Sign(string day)
        {
            GameNet.Main.Request(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_Signed,
                new Msg_MonthSign { strDay = day, bVip = false }, OnResult);
        }

        /// <summary>
        /// Repairs a missed day (its YTD date), or every missed day when day is empty, after the
        /// player confirms paying price ingots. vip asks for the VIP sign of the day. The server
        /// answers with the Repair push.
        /// </summary>
        public static void Repair(string day, bool vip, int price)
        {
            ActivityUtils.SupplementSign((int)AwardType.Ingot, price, () =>
            {
                GameNet.Main.Request(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_Repair,
                    new Msg_MonthSign { strDay = day, bVip = vip }, OnResult);
            });
        }

        static void OnResult(ResultCode resultCode, byte[] data)
        {
            if (resultCode != ResultCode.Success)
            {
                PageFlashTip.ShowFlashTip(TEXT.Get(resultCode.ToString()));
            }
        }
    }
}
