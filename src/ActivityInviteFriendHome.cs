/*
 * Holds the share-and-invite activity and its home page. ActivityInviteFriendHome keeps four
 * mission sets, with a daily and an accumulation set for the player's own code and the same two
 * for entering another code. It also keeps a score progress reward, the invite info sent by the
 * server and the matching FriendShare table row. Load data fills all of these. Later pushes are
 * routed by group id to the matching set, or they replace the invite info and fire
 * RefreshInviteInfo. PageInviteFriendHome shows one badge per button and keeps both current by
 * subscribing to the five sets' OnRefresh in OnStart and unsubscribing in OnClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ProtoTable;

namespace HotFix_Project.Activity
{
    // 分享转发有礼
    public class ActivityInviteFriendHome : BaseActivity
    {
        // 我的邀请码(每日)
        public ActivityMissionCommon MyCodeEveryDayMission = new ActivityMissionCommon();
        // 我的邀请码(累积)
        public ActivityMissionCommon MyCodeAccumulationMission = new ActivityMissionCommon();
        // 输入邀请码(每日)
        public ActivityMissionCommon InputCodeEveryDayMission = new ActivityMissionCommon();
        // 输入邀请码(累积)
        public ActivityMissionCommon InputCodeAccumulationMission = new ActivityMissionCommon();
        // 我的奖励
        public ActivityProgressGiftCommon ScoreRewardProgress = new ActivityProgressGiftCommon();
        /// <summary>
        /// Holds the latest invite info from the server: the first vecFriendShare entry on load,
        /// then each friend-share push replaces it; it is null until the first load.
        /// </summary>
        public ProtoMsg.MsgGame_FriendShare FriendInviteInfo = null;
        /// <summary>
        /// Holds the table row whose module id and activity id match this activity; it stays null
        /// if no row matches.
        /// </summary>
        public TableActivityFriendShare.tData FriendShare = null;
        /// <summary>
        /// An optional listener, invoked after a friend-share push has replaced FriendInviteInfo.
        /// </summary>
        public Action RefreshInviteInfo;

        public override void InitData()
        {
            base.InitData();
            EntryIcon = Data.EntryIcon;
            // The third arguments 1 to 4 go, in order, to my-code daily, my-code accumulation,
            // input-code daily and input-code accumulation, which is also the order UpdateMission
            // checks them in.
            MyCodeEveryDayMission.Init(ModuleId, ActivityId, 1);
            MyCodeAccumulationMission.Init(ModuleId, ActivityId, 2);
            InputCodeEveryDayMission.Init(ModuleId, ActivityId, 3);
            InputCodeAccumulationMission.Init(ModuleId, ActivityId, 4);
            ScoreRewardProgress.Init(ModuleId, ActivityId);
            // The table lookup does not depend on load data, so FriendShare is already set before
            // OnLoad runs.
            InitFriendShare();
        }

        private void InitFriendShare()
        {
            var dataTable = HotFix_Project.Manager.Hf_ActivityManager.Instance.Tables.FriendShare.mTableFriendShare;
            // Takes the first row, in the table's enumeration order, whose ModuleID and ActivityID
            // both match, and stops there.
            foreach (var single in dataTable.mData)
            {
                var data = single.Value;
                if (data.ModuleID == ModuleId && data.ActivityID == ActivityId)
                {
                    FriendShare = data;
                    break;
                }
            }
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            if (activityId == ActivityId)
            {
                var msg = GameNet.Deserialize<ProtoMsg.MsgGameActivity_FriendInvite>(oData);
                // All four mission sets receive the same vecMission list.
                MyCodeEveryDayMission.OnLoadData(msg.vecMission);
                MyCodeAccumulationMission.OnLoadData(msg.vecMission);
                InputCodeEveryDayMission.OnLoadData(msg.vecMission);
                InputCodeAccumulationMission.OnLoadData(msg.vecMission);
                ScoreRewardProgress.OnLoadData(msg.vecProgress);
                // Only the first friend-share entry is kept, so the message must carry at least
                // one; indexing an empty list throws.
                FriendInviteInfo = msg.vecFriendShare[0];
            }
        }

        protected override void UpdateMission(byte[] data, int groupId = 0)
        {
            base.UpdateMission(data, groupId);
            // A groupId that matches none of the four sets' GroupId is ignored after the base
            // handling.
            if (MyCodeEveryDayMission.GroupId == groupId)
                MyCodeEveryDayMission.SetDataFromServerPush(data, groupId);
            else if (MyCodeAccumulationMission.GroupId == groupId)
                MyCodeAccumulationMission.SetDataFromServerPush(data, groupId);
            else if (InputCodeEveryDayMission.GroupId == groupId)
                InputCodeEveryDayMission.SetDataFromServerPush(data, groupId);
            else if (InputCodeAccumulationMission.GroupId == groupId)
                InputCodeAccumulationMission.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateProgress(byte[] data, int groupId = 0)
        {
            base.UpdateProgress(data, groupId);
            ScoreRewardProgress.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateFriendShare(byte[] data, int groupId = 0)
        {
            base.UpdateFriendShare(data, groupId);
            // The pushed record replaces the whole invite info, and then the listener, if one is
            // set, is told so that open pages can redraw.
            FriendInviteInfo = GameNet.Deserialize<ProtoMsg.MsgGame_Update_FriendShare_PUSH>(data).oFriendShare;
            if (RefreshInviteInfo != null)
                RefreshInviteInfo();
        }

        public override int GetBonusCount()
        {
            // Daily sets count only the bonuses among their shown data, while the accumulation
            // sets and the score progress count all their bonuses; for example 1, 0, 2, 1 and 1
            // give a badge of 5.
            return MyCodeEveryDayMission.GetShowDatasBonusCount() + MyCodeAccumulationMission.GetBonusCount() +
                InputCodeEveryDayMission.GetShowDatasBonusCount() + InputCodeAccumulationMission.GetBonusCount() +
                ScoreRewardProgress.GetBonusCount();
        }
    }

    [UiBind("Other/Activity/InviteFriend/PageInviteFriendHome")]
    public class PageInviteFriendHome : BaseActivityWidget
    {
        [UiBind("输入邀请码 按钮")]
        private UIBtn mInputCodeBtn;
        [UiBind("我的邀请码 按钮")]
        private UIBtn mMyCodeBtn;
        [UiBind("输入奖励提示 节点")]
        private GameObject mInputTipNode;
        [UiBind("我的奖励提示 节点")]
        private GameObject mMyTipNode;
        [UiBind("时间文本")]
        private UIText mTime;

        private UnitBonusTips mInputTip;
        private UnitBonusTips mMyTip;

        private ActivityInviteFriendHome mActivity;

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;

            // Here the page parameter is the activity itself, not an array as on the quest pages.
            mActivity = (ActivityInviteFriendHome)mParam;
            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);
            mTime.text = ActivityUtils.GetActivityTime(mActivity.Time);

            // Each button hides this page and opens the quest page with a tab name: Button1 for
            // entering a code and Button0 for the player's own code.
            mInputCodeBtn.OnClick = btn =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageInviteFriendQuest>(new object[] { mActivity, "Button1" });
            };
            mMyCodeBtn.OnClick = btn =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageInviteFriendQuest>(new object[] { mActivity, "Button0" });
            };

            // Both badges are drawn before subscribing, so they show current counts right away.
            UpdateInputTips();
            UpdateMyTips();
            mActivity.InputCodeEveryDayMission.OnRefresh += UpdateInputTips;
            mActivity.InputCodeAccumulationMission.OnRefresh += UpdateInputTips;
            // The my-code badge also depends on the score progress, so it listens to three
            // sources, while the input badge listens to two.
            mActivity.MyCodeEveryDayMission.OnRefresh += UpdateMyTips;
            mActivity.MyCodeAccumulationMission.OnRefresh += UpdateMyTips;
            mActivity.ScoreRewardProgress.OnRefresh += UpdateMyTips;
        }

        private void UpdateInputTips()
        {
            // The badge item is created on first use and reused after that.
            if (mInputTip == null) mInputTip = CreateListitem<UnitBonusTips>(mInputTipNode);
            mInputTip.SetCount(mActivity.InputCodeEveryDayMission.GetShowDatasBonusCount() + mActivity.InputCodeAccumulationMission.GetBonusCount());
        }

        private void UpdateMyTips()
        {
            if (mMyTip == null) mMyTip = CreateListitem<UnitBonusTips>(mMyTipNode);
            // The my-code badge is the sum of shown daily bonuses, all accumulation bonuses and
            // the score progress bonuses.
            mMyTip.SetCount(mActivity.MyCodeEveryDayMission.GetShowDatasBonusCount() + mActivity.MyCodeAccumulationMission.GetBonusCount() + mActivity.ScoreRewardProgress.GetBonusCount());
        }

        protected override void OnClose()
        {
            // Removes the same five handlers added in OnStart, so refreshes that arrive after
            // closing no longer reach this page.
            mActivity.InputCodeEveryDayMission.OnRefresh -= UpdateInputTips;
            mActivity.InputCodeAccumulationMission.OnRefresh -= UpdateInputTips;
            mActivity.MyCodeEveryDayMission.OnRefresh -= UpdateMyTips;
            mActivity.MyCodeAccumulationMission.OnRefresh -= UpdateMyTips;
            mActivity.ScoreRewardProgress.OnRefresh -= UpdateMyTips;
            base.OnClose();
        }
    }
}
