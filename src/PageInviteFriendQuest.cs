/*
 * Drives the invite-friend quest page, which has three outer tabs named Button0 (the player's own
 * invite code and its missions), Button1 (entering another player's code and its missions) and
 * Button2 (score rewards). On the two invite tabs, an inner toggle picks the daily missions
 * (Button3) or the accumulated missions. ChangeMission fills one pooled list of reward rows from
 * the chosen set. OnStart needs mParam to be an object array holding the activity and the starting
 * tab name, and it subscribes to the activity's refresh events, which redraw the lists and bonus
 * tips. OnClose removes those handlers before showing PageInviteFriendHome.
 */
using System;
using System.Collections.Generic;
using ProtoMsg;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/InviteFriend/PageInviteFriendQuest")]
    public class PageInviteFriendQuest : BaseActivityWidget
    {
        [UiBind("活动切换 节点")]
        private UIToggles mActivityToggles;
        [UiBind("邀请码奖励 节点")]
        private GameObject mInviteReward;
        [UiBind("积分奖励 节点")]
        private GameObject mScoreReward;
        [UiBind("输入奖励提示 节点")]
        private GameObject mInputTipNode;
        [UiBind("我的奖励提示 节点")]
        private GameObject mMyTipNode;
        [UiBind("积分奖励提示 节点")]
        private GameObject mScoreTipNode;
        [UiBind("每日任务提示 节点")]
        private GameObject mEveryDayTipNode;
        [UiBind("累计任务提示 节点")]
        private GameObject mAccumulationTipNode;

        /// <summary>
        /// The Update*Tips methods create these tip widgets on first use; mEveryDayTip and
        /// mAccumulationTip are shared by both invite tabs.
        /// </summary>
        UnitBonusTips mInputTip;
        UnitBonusTips mMyTip;
        UnitBonusTips mScoreTip;
        UnitBonusTips mEveryDayTip;
        UnitBonusTips mAccumulationTip;

        /// <summary>
        /// Holds the name of the pressed outer tab. ChangeMission and the tip updates compare it
        /// with "Button0", "Button1" and "Button2".
        /// </summary>
        string mCurToggle = ""; //当前活动切换状态
        ActivityInviteFriendHome mActivity;
        /// <summary>
        /// Reward rows are pooled across tab and list switches; ChangeMission reuses or hides them
        /// and never destroys any.
        /// </summary>
        List<UnitInviteFriendRewardItem> elements = new List<UnitInviteFriendRewardItem>();
        bool mIsScoreInit = false;

        protected override void OnStart()
        {
            base.OnStart();

            // The handler is attached before Toggle is called below, so the starting tab goes
            // through ToggleHandle just as a tap would.
            mActivityToggles.OnToggled = ToggleHandle;    //按钮点击事件 
            // param[0] must be the ActivityInviteFriendHome and param[1] the starting tab name; a
            // null or short array fails here.
            object[] param = mParam as object[];
            mActivity = param[0] as ActivityInviteFriendHome;

            // Runs after mActivity is set and before the first Toggle, because ToggleHandle relies
            // on the inner toggle handler attached there.
            InitInviteReward();

            mCurToggle = param[1].ToString();

            mActivityToggles.Toggle(mCurToggle);

            // Each handler added here is removed in OnClose. The four mission handlers redraw the
            // current list and their tab's tips.
            mActivity.InputCodeEveryDayMission.OnRefresh += UpdateInputEveryDayItems;
            mActivity.InputCodeAccumulationMission.OnRefresh += UpdateInputAccumulationItems;
            mActivity.MyCodeEveryDayMission.OnRefresh += UpdateMyEveryDayItems;
            mActivity.MyCodeAccumulationMission.OnRefresh += UpdateMyAccumulationItems;
            mActivity.ScoreRewardProgress.OnRefresh += UpdateScoreTips;
            // A change in invite info reruns InitInputInvite, so binding a code swaps the input
            // box for the bound player's details.
            mActivity.RefreshInviteInfo += InitInputInvite;
        }

        //====================================绑定输入邀请码任务====================================//
        void UpdateInputTips()
        {
            // The outer tab's tip adds the daily count, taken over ShowDatas only, to the
            // accumulated count; for example, 2 and 1 give 3.
            if (mInputTip == null)
                mInputTip = CreateListitem<UnitBonusTips>(mInputTipNode);
            mInputTip.SetCount(mActivity.InputCodeEveryDayMission.GetShowDatasBonusCount() + mActivity.InputCodeAccumulationMission.GetBonusCount());

            if (mEveryDayTip == null)
                mEveryDayTip = CreateListitem<UnitBonusTips>(mEveryDayTipNode);
            if (mAccumulationTip == null)
                mAccumulationTip = CreateListitem<UnitBonusTips>(mAccumulationTipNode);
            // The inner tips are shared with UpdateMyTips, so they are written only while the
            // input tab is showing.
            if (mCurToggle == "Button1")
            {
                mEveryDayTip.SetCount(mActivity.InputCodeEveryDayMission.GetShowDatasBonusCount());
                mAccumulationTip.SetCount(mActivity.InputCodeAccumulationMission.GetBonusCount());
            }
        }
        /// <summary>
        /// Any refresh of the mission data redraws the list for the outer and inner tabs selected
        /// now.
        /// </summary>
        void UpdateInputEveryDayItems()
        {
            ChangeMission(mInviteRewardToggles.BtnPressed);
            UpdateInputTips();
        }
        void UpdateInputAccumulationItems()
        {
            ChangeMission(mInviteRewardToggles.BtnPressed);
            UpdateInputTips();
        }

        /// <summary>
        /// Mirrors UpdateInputTips for the player's own code, writing the shared inner tips only
        /// while Button0 is pressed.
        /// </summary>
        void UpdateMyTips()
        {
            if (mMyTip == null)
                mMyTip = CreateListitem<UnitBonusTips>(mMyTipNode);
            mMyTip.SetCount(mActivity.MyCodeEveryDayMission.GetShowDatasBonusCount() + mActivity.MyCodeAccumulationMission.GetBonusCount());

            if (mEveryDayTip == null)
                mEveryDayTip = CreateListitem<UnitBonusTips>(mEveryDayTipNode);
            if (mAccumulationTip == null)
                mAccumulationTip = CreateListitem<UnitBonusTips>(mAccumulationTipNode);
            if (mCurToggle == "Button0")
            {
                mEveryDayTip.SetCount(mActivity.MyCodeEveryDayMission.GetShowDatasBonusCount());
                mAccumulationTip.SetCount(mActivity.MyCodeAccumulationMission.GetBonusCount());
            }
        }
        void UpdateMyEveryDayItems()
        {
            ChangeMission(mInviteRewardToggles.BtnPressed);
            UpdateMyTips();
        }
        void UpdateMyAccumulationItems()
        {
            ChangeMission(mInviteRewardToggles.BtnPressed);
            UpdateMyTips();
        }

        void UpdateScoreTips()
        {
            if (mScoreTip == null)
                mScoreTip = CreateListitem<UnitBonusTips>(mScoreTipNode);
            // Until InitScore has run, FriendScoreItems is empty and only the tip changes; after
            // that, every score row is refreshed with the current Progress.
            mScoreTip.SetCount(mActivity.ScoreRewardProgress.GetBonusCount());

            FriendScoreItems.ForEach(val => val.Refresh(mActivity.ScoreRewardProgress.Progress));
        }

        protected override void OnClose()
        {
            // Detaches exactly the handlers that OnStart attached, so the activity's events stop
            // calling into this page.
            mActivity.InputCodeEveryDayMission.OnRefresh -= UpdateInputEveryDayItems;
            mActivity.InputCodeAccumulationMission.OnRefresh -= UpdateInputAccumulationItems;
            mActivity.MyCodeEveryDayMission.OnRefresh -= UpdateMyEveryDayItems;
            mActivity.MyCodeAccumulationMission.OnRefresh -= UpdateMyAccumulationItems;
            mActivity.ScoreRewardProgress.OnRefresh -= UpdateScoreTips;
            mActivity.RefreshInviteInfo -= InitInputInvite;

            ActivityUtils.ShowPanel<PageInviteFriendHome>();
        }

        //按钮点击事件
        void ToggleHandle(UIBtn btn)
        {
            // mCurToggle is set first because ChangeMission and the tip methods called below read
            // it.
            mCurToggle = btn.name;

            if (mCurToggle == "Button2")  //积分界面
            {
                // InitScore builds the score list only on its first call; later visits just show
                // the node.
                InitScore();
                mScoreReward.SetActive(true);
                mInviteReward.SetActive(false);
            }
            else    //邀请界面
            {
                mScoreReward.SetActive(false);
                mInviteReward.SetActive(true);

                //切换到每日任务
                if (mInviteRewardToggles.BtnPressed == mInviteRewardToggles.Buttons["Button3"])
                    ChangeMission(mInviteRewardToggles.Buttons["Button3"]);
                else
                    mInviteRewardToggles.Toggle("Button3");

                //切换到输入邀请码
                if (mCurToggle == "Button1")
                {
                    UpdateInputTips();
                    mMyInvite.SetActive(false);
                    mInputInvite.SetActive(true);
                }
                else
                {
                    UpdateMyTips();
                    mMyInvite.SetActive(true);
                    mInputInvite.SetActive(false);
                }
            }
        }

        void ShowDes()
        {
            ShowActivityRule(TEXT.Get(mActivity.Data.Rule));
        }


        //=====================邀请奖励界面UI 变量============================//
        [UiBind("邀请奖励说明 按钮")]
        private UIBtn mInviteDesBtn;                     //说明按钮
        [UiBind("邀请奖励切换 节点")]
        private UIToggles mInviteRewardToggles;          //邀请切换按钮
        [UiBind("邀请奖励容器 节点")]
        private GameObject mInviteRewardContainer;       //任务容器 
        [UiBind("邀请奖励滚动栏 节点")]
        private ScrollRect mScrollRect;

        //我的邀请
        [UiBind("我的邀请 节点")]
        private GameObject mMyInvite;                    //我的邀请
        [UiBind("我的邀请未开始提示 节点")]
        private GameObject mMyInviteNotOpenTip;          //未开启提示
        [UiBind("我的邀请码 节点")]
        private GameObject mMyInviteCode;                //邀请码
        [UiBind("邀请码显示 节点")]
        private InputField mMyInviteCodeInput;           //邀请码显示
        [UiBind("邀请码复制 按钮")]
        private UIBtn mMyInviteCodeCopyBtn;              //邀请码复制
        [UiBind("邀请码分享 按钮")]
        private UIBtn mMyInviteShareBtn;                 //邀请码分享

        [UiBind("邀请好友数量 文本")]
        private UIText mInviteCountTxt;                   //邀请玩家数      

        //输入邀请
        [UiBind("输入邀请 节点")]
        private GameObject mInputInvite;                 //输入邀请
        [UiBind("输入邀请未开始提示 节点")]
        private GameObject mInputInviteNotOpenTip;       //输入邀请未开启提示      
        [UiBind("输入邀请码 节点")]
        private GameObject mInputInviteCode;             //输入邀请码节点
        [UiBind("邀请码输入框 节点")]
        private InputField mInviteCodeInput;             //邀请码输入框
        [UiBind("邀请码确定 按钮")]
        private UIBtn mInputInviteCodeConfirmBtn;        //邀请码确定按钮
        [UiBind("绑定玩家 节点")]
        private GameObject mBindPlayer;                  //绑定玩家节点
        [UiBind("绑定玩家信息 文本")]
        private UIText mBindPlayerInfoTxt;               //绑定玩家信息      

        protected void InitInviteReward()
        {
            mInviteRewardToggles.OnToggled = ChangeMission;
            mInviteDesBtn.OnClick = (btn) => ShowDes();

            InitMyInvite();
            InitInputInvite();

            // Both tip sets are computed at start, so the outer tabs show counts before either tab
            // is opened.
            UpdateInputTips();
            UpdateMyTips();
        }

        void ChangeMission(UIBtn btn)
        {
            // Any outer tab other than Button0, including Button2, selects the input-code
            // missions. On either side, Button3 selects the daily set (its ShowDatas) and any
            // other button selects the full accumulated set.
            ActivityMissionCommon mission;
            List<ActivityMissionCommonData> shows = null;
           
            if (mCurToggle == "Button0")
            {
                if ("Button3".Equals(btn.name))
                {
                    mission = mActivity.MyCodeEveryDayMission;
                    shows = mission.ShowDatas;
                }
                else
                {
                    mission = mActivity.MyCodeAccumulationMission;
                    // Sorts Datas in place: unclaimed before claimed, then completed before
                    // incomplete, then by ascending ID. Example: A claimed, B complete and
                    // unclaimed, C incomplete with ID 5 and D incomplete with ID 3 sort as B, D,
                    // C, A.
                    mission.Datas.Sort((l, r) =>
                    {
                        if (l.Gained != r.Gained)
                            return l.Gained ? 1 : -1;
                        if (l.Complete != r.Complete)
                            return l.Complete ? -1 : 1;
                        return l.Data.ID - r.Data.ID;
                    });
                    shows = mission.Datas;
                }
            }
            else
            {
                if ("Button3".Equals(btn.name))
                {
                    mission = mActivity.InputCodeEveryDayMission;
                    shows = mission.ShowDatas;
                }
                else
                {
                    mission = mActivity.InputCodeAccumulationMission;
                    mission.Datas.Sort((l, r) =>
                    {
                        if (l.Gained != r.Gained)
                            return l.Gained ? 1 : -1;
                        if (l.Complete != r.Complete)
                            return l.Complete ? -1 : 1;
                        return l.Data.ID - r.Data.ID;
                    });
                    shows = mission.Datas;
                }
            }
            // Walks the longer of the data list and the pool: rows with data are reinitialized and
            // shown, missing rows are created, and spare rows are hidden. Example: 3 missions and
            // 5 rows reuse rows 0 to 2 and hide rows 3 and 4; 6 missions and 4 rows reuse rows 0
            // to 3 and create rows 4 and 5.
            int len = Mathf.Max(shows.Count, elements.Count);
            for (int i = 0; i < len; ++i)
            {
                if (i >= elements.Count)
                {
                    // mission.Gained is handed to the row as its claim callback, which the row
                    // calls with the task id.
                    var item = CreateListitem<UnitInviteFriendRewardItem>(mInviteRewardContainer, shows[i], mission.Gained);
                    elements.Add(item);
                }
                else if (i < shows.Count)
                {
                    elements[i].InitData(shows[i], mission.Gained);
                    elements[i].SetShow(true);
                }
                else
                    elements[i].SetShow(false);
            }
        }

        void InitMyInvite()
        {
            // Below ShareCodeLevel, only the not-open tip is shown, and none of the code, copy,
            // share or count setup runs.
            if (PlayerManager.Instance.Level < mActivity.FriendShare.ShareCodeLevel)
            {
                mMyInviteNotOpenTip.SetActive(true);
                mMyInviteCode.SetActive(false);
            }
            else
            {
                mMyInviteNotOpenTip.SetActive(false);
                mMyInviteCode.SetActive(true);

                // The code box is read-only and shows strShareCode; the copy button copies
                // whatever text the box holds.
                mMyInviteCodeInput.readOnly = true;
                mMyInviteCodeInput.text = mActivity.FriendInviteInfo.strShareCode;
                mMyInviteCodeCopyBtn.OnClick = go =>
                {
                    SdkManager.CopyTextToClipboard(mMyInviteCodeInput.text);
                };

                if (ShareUtil.EnabelShare)
                {
                    mMyInviteShareBtn.gameObject.SetActive(true);
                    mMyInviteShareBtn.OnClick = btn =>
                    {
                        GameUi.Instance.CreatePanel<DialogShareActivityInviteFriend>(mActivity, true);
                    };
                }
                else
                {
                    mMyInviteShareBtn.gameObject.SetActive(false);
                }

                mInviteCountTxt.text = string.Format(TEXT.Activity_FriendInvit_Invited_Tip, mActivity.FriendInviteInfo.uiInviteCount);
            }
        }

        void InitInputInvite()
        {
            if (PlayerManager.Instance.Level > mActivity.FriendShare.InputCodeLevel)
            {
                mInputInviteNotOpenTip.SetActive(true);
                mInputInviteCode.SetActive(false);
                mBindPlayer.SetActive(false);
            }
            else
            {
                mInputInviteNotOpenTip.SetActive(false);

                mInviteCountTxt.text = string.Format(TEXT.Activity_FriendInvit_Invited_Tip, mActivity.FriendInviteInfo.uiInviteCount);
                // A nonzero uiInviteRoleArea means a binding already exists, so the inviter's name
                // and server replace the input box. Zero keeps the box and its confirm button.
                if (mActivity.FriendInviteInfo.uiInviteRoleArea != 0)
                {
                    mInputInviteCode.SetActive(false);
                    mBindPlayer.SetActive(true);
                    mBindPlayerInfoTxt.text = string.Format(TEXT.Activity_FriendInvit_Bind_Tip,
                        mActivity.FriendInviteInfo.strInviteRoleName, Utils.GetAreaServer(mActivity.FriendInviteInfo.uiInviteRoleArea));
                }
                else
                {
                    mInputInviteCode.SetActive(true);
                    // Assigning OnClick replaces any earlier handler, so reruns of this method do
                    // not stack confirm actions.
                    mInputInviteCodeConfirmBtn.OnClick = go => UseInvitationCodeHandler();
                    mBindPlayer.SetActive(false);
                }
            }
        }

        void UseInvitationCodeHandler()
        {
            // Empty input only shows a tip and sends nothing.
            if (string.IsNullOrEmpty(mInviteCodeInput.text))
            {
                PageFlashTip.ShowFlashTip(TEXT.FRIEND_INVITE_CODE_CANT_NULL,false);
                return;
            }
            // Sends the entered code. The success callback only shows a tip and no failure
            // callback is given; on this page, the bound-player view changes only when
            // RefreshInviteInfo fires.
            ActivityUtils.Request(new MsgGame_UseCode_FriendShare_CS
            {
                strCode = mInviteCodeInput.text

            }, 48, mActivity.ModuleId, mActivity.ActivityId, 0, () =>
            {
                PageFlashTip.ShowFlashTip(TEXT.FRIEND_INVITE_SUCCESS,false);
            },null);

        }
        //==============积分奖励界面变量===============//
        [UiBind("积分奖励说明 按钮")]
        private UIBtn mScoreDesBtn;                      //说明按钮
        [UiBind("我的积分 文本")]
        private UIText mScoreTxt;                        //我的积分
        [UiBind("积分奖励容器 节点")]
        private GameObject mScoreRewardContainer;        //积分奖励容器
        /// <summary>
        /// Score rows are kept in the same order as ScoreRewardProgress.Datas; UpdateScoreTips
        /// refreshes each of them.
        /// </summary>
        List<UnitInviteFriendScoreItem> FriendScoreItems = new List<UnitInviteFriendScoreItem>();
        void InitScore()
        {
            // Later calls return here, so the rows are built only once per page.
            if (mIsScoreInit) return;

            mIsScoreInit = true;

            mScoreDesBtn.OnClick = (btn) => ShowDes();
            UnitInviteFriendScoreItem item = null;
            FriendScoreItems.Clear();
            // The first pass creates the template row for index 0; every later index clones it and
            // fills the clone with its own entry. Example: 4 entries give the template plus 3
            // clones, in Datas order.
            for (int i = 0; i < mActivity.ScoreRewardProgress.Datas.Count; ++i)
            {
                if(item == null)
                {
                    item = CreateListitem<UnitInviteFriendScoreItem>(mScoreRewardContainer);
                    FriendScoreItems.Add(item);
                    continue;
                }

                var friendItem = CloneListitem<UnitInviteFriendScoreItem>(item, mScoreRewardContainer);
                friendItem.InitData(mActivity.ScoreRewardProgress.Datas[i], mActivity.ScoreRewardProgress.GainReward, mActivity.ScoreRewardProgress.Progress);

                FriendScoreItems.Add(friendItem);

            }

            // The template is filled with Datas[0] only after every clone has been made from it.
            // With no entries, nothing is created and Datas[0] is never read.
            if (item != null)
                item.InitData(mActivity.ScoreRewardProgress.Datas[0], mActivity.ScoreRewardProgress.GainReward, mActivity.ScoreRewardProgress.Progress);
            
            mScoreTxt.text = string.Format(TEXT.Activity_FriendInvit_Top_Score, mActivity.ScoreRewardProgress.Progress);

            // Sets the score tip count now that the rows exist.
            UpdateScoreTips();
        }
    }
}
