/*
 * Defines the team activity's data model and its home page. ActivityGameTeamHome owns a daily
 * mission set, an accumulation mission set and an exchange gift set. It fills all three from the
 * activity's load message and routes later server pushes to them. PageGameTeamHome receives that
 * activity object as its page parameter and shows its time and a combined bonus badge. Its buttons
 * open PageGameTeamQuest on either the quest tab or the exchange tab. The page subscribes to both
 * mission sets' OnRefresh in OnStart and removes those handlers in OnClose, so the activity stops
 * calling a closed page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    // 组队App
    public class ActivityGameTeamHome : BaseActivity
    {
        // 任务(每日)
        public ActivityMissionCommon ScoreQuestEveryDayMission = new ActivityMissionCommon();
        // 任务(累积)
        public ActivityMissionCommon ScoreQuestAccumulationMission = new ActivityMissionCommon();
        // 兑换
        public ActivityGiftCommon ExchangeGift = new ActivityGiftCommon();

        public override void InitData()
        {
            base.InitData();
            EntryIcon = Data.EntryIcon;
            // The two mission sets differ here only in their third argument, 1 for the daily set
            // and 2 for the accumulation set.
            ScoreQuestEveryDayMission.Init(ModuleId, ActivityId, 1);
            ScoreQuestAccumulationMission.Init(ModuleId, ActivityId, 2);
            ExchangeGift.Init(ModuleId, ActivityId);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // Only a payload addressed to this activity is deserialized; loads for other activity
            // ids get only the base handling.
            if (activityId == ActivityId)
            {
                var msg = GameNet.Deserialize<ProtoMsg.MsgGameActivity_TeamTask>(oData);
                // Both mission sets receive the same vecMission list.
                ScoreQuestEveryDayMission.OnLoadData(msg.vecMission);
                ScoreQuestAccumulationMission.OnLoadData(msg.vecMission);
                ExchangeGift.OnLoadData(msg.vecMarket);
            }
        }

        protected override void UpdateMission(byte[] data, int groupId = 0)
        {
            base.UpdateMission(data, groupId);
            // A push whose groupId does not equal the daily set's GroupId always goes to the
            // accumulation set, including the default group 0.
            if (ScoreQuestEveryDayMission.GroupId == groupId)
                ScoreQuestEveryDayMission.SetDataFromServerPush(data, groupId);
            else
                ScoreQuestAccumulationMission.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            ExchangeGift.SetDataFromServerPush(data, groupId);
        }

        public override int GetBonusCount()
        {
            // The entry badge is the sum of the claimable bonuses reported by both mission sets;
            // exchange gifts add nothing to it.
            return ScoreQuestEveryDayMission.GetBonusCount() + ScoreQuestAccumulationMission.GetBonusCount();
        }
    }

    [UiBind("Other/Activity/GameTeam/PageGameTeamHome")]
    public class PageGameTeamHome : BaseActivityWidget
    {
        [UiBind("积分任务 按钮")]
        private UIBtn mScoreQuestBtn;
        [UiBind("兑换商店 按钮")]
        private UIBtn mExchangeShopBtn;
        [UiBind("时间")]
        private UIText mTime;
        [UiBind("积分任务提示 节点")]
        private GameObject mScoreQuestNode;

        private UnitBonusTips mScoreQuestTip;
        private ActivityGameTeamHome mActivity;

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;

            // mParam must be the ActivityGameTeamHome instance itself, because this cast throws
            // for any other type.
            mActivity = (ActivityGameTeamHome)mParam;
            mTime.text = ActivityUtils.GetActivityTime(mActivity.Time.strDate, mActivity.Time.strTime, (int)mActivity.Time.uiDay - 3);
            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);

            // Both buttons hide this page and open the same quest page, passing the activity and
            // the name of the tab it should select first.
            mScoreQuestBtn.OnClick = btn =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageGameTeamQuest>(new object[] { mActivity, "Quest" });
            };
            mExchangeShopBtn.OnClick = btn =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageGameTeamQuest>(new object[] { mActivity, "Exchange" });
            };

            // The badge is drawn once now and redrawn whenever either mission set refreshes.
            UpdateScoreQuestTips();
            mActivity.ScoreQuestEveryDayMission.OnRefresh += UpdateScoreQuestTips;
            mActivity.ScoreQuestAccumulationMission.OnRefresh += UpdateScoreQuestTips;
        }

        private void UpdateScoreQuestTips()
        {
            // The badge item is created on the first call and reused after that.
            if (mScoreQuestTip == null) mScoreQuestTip = CreateListitem<UnitBonusTips>(mScoreQuestNode);
            mScoreQuestTip.SetCount(mActivity.ScoreQuestEveryDayMission.GetShowDatasBonusCount() + mActivity.ScoreQuestAccumulationMission.GetBonusCount());
            // The quest button is hidden while the daily mission set is outside its active time.
            mScoreQuestBtn.gameObject.SetActive(mActivity.ScoreQuestEveryDayMission.InTime());
        }

        protected override void OnClose()
        {
            // These remove exactly the handlers added in OnStart, before the base close runs.
            mActivity.ScoreQuestEveryDayMission.OnRefresh -= UpdateScoreQuestTips;
            mActivity.ScoreQuestAccumulationMission.OnRefresh -= UpdateScoreQuestTips;
            base.OnClose();
        }
    }
}
