/*
 * Drives a tabbed activity-center panel that builds one menu tab per ActivityCenterActivity from
 * Hf_ActivityManager, ordered by TabID and skipping any whose IsAllGained is true. Selecting a tab
 * goes through OnMenuSelect to OnSelectedActivity or OnSelectedNotice. OnSelectedActivity shows
 * one sub-view by ActivityType and fills it with list items made by CreateItem, which tracks them
 * so ClearItem can close them on the next switch. The Foundation region keeps the current reward
 * record in mReward and works with the payment SDK and the server for purchases and the big
 * reward. The invitation region mirrors the shared FriendInvitation object and refreshes through
 * its OnFresh callback, and OnClose clears the callbacks the panel set on these shared objects.
 */
using ProtoMsg;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using StorySDK;
using HotFix_Project.Manager;
using ProtoBuf;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/ActivityCenter/PageActivityCenter")]
    public partial class PageActivityCenter : BaseActivityWidget
    {
        /// <summary>
        /// Values are compared against the integer val.Data.ActivityType after a cast; a type with
        /// no member here matches no case in OnSelectedActivity's switch, so only that method's
        /// visibility settings apply to it.
        /// </summary>
        public enum ActivityConfig
        {

            MonthSignIn = 1,
            Activity = 2,
            Notice = 3,
            DropItem = 5, //掉落表格模板
            CreditsExchange = 6, //积分兑换
            Foundation = 7,//开服基金

            Invite = 8, // 邀请功能
            ActivityCenterAssemblyWelfare = 12, //集结自动集结界面
            ChallengeCopy = 14,//挑战副本
        }

        [UiBind("月签 节点")]
        GameObject mRootActivityMonthSignIn;
        [UiBind("月签 一键补领")]
        UIBtn mButtonMonthSignIn;
        [UiBind("月签 日期 ")]
        UIText mTitleMonthSignIn;
        [UiBind("月签 内容 ")]
        GameObject mContentMonthSignIn;

        [UiBind("月签 视窗 ")]
        ScrollRect mScrollRectMonthSignIn;

        [UiBind("公告 节点")]
        GameObject mRootNotice;
        [UiBind("公告文本 节点")]
        ScrollRect mRootNoticeText;
        [UiBind("公告 Banner ")]
        UIImage mBannerNotice;
        [UiBind("公告 详情 ")]
        UIText mDetailNotice;

        [UiBind("活动 节点")]
        GameObject mRootActivity;

        [UiBind("活动任务 视窗")]
        ScrollRect mActivityScrollRect;

        [UiBind("活动通知 节点")]
        GameObject mRootActivityNotice;
        [UiBind("活动通知 文本 ")]
        UIText mActivityNoticeText;
        [UiBind("活动 Banner ")]
        UIImage mBannerActivity;
        [UiBind("活动 日期 ")]
        UIText mDateActivity;
        [UiBind("活动 详情 ")]
        GameObject mDetailActivity;

        [UiBind("集结福利 节点")]
        PageActivityCenter_AssemblyWelfare mAssemblyWelfare;
        [UiBind("挑战副本 节点")]
        PageActivityCenter_ChallengeCopy ChallengeCopy;
        /// <summary>
        /// Every item made by CreateItem is recorded here so ClearItem can close the whole set
        /// before a tab is rebuilt.
        /// </summary>
        List<ListitemHandler> mListitemHandlers = new List<ListitemHandler>();

        /// <summary>
        /// Entries are added in the same order as MenuList; OnMenuSelect and RefreshBonusTips find
        /// an entry by its Name, not by its position.
        /// </summary>
        List<PagingActivityData> mMenuListData = new List<PagingActivityData>();
        /// <summary>
        /// Starts as the panel parameter and is replaced by each OnSelectedActivity call;
        /// GetRepairPrice and the detail click handler read it.
        /// </summary>
        ActivityCenterActivity mSelectedActivity;
        List<UIMenu.Data> MenuList = new List<UIMenu.Data>();

        [UiBind("Menu")]
        UIMenu Menu;

        [UiBind("基金 节点")]
        GameObject mFoundation;
        [UiBind("基金 提示")]
        GameObject mFoundationTips;
        [UiBind("基金 购买")]
        UIBtn mFoundationBuy;
        [UiBind("基金 金额")]
        UIText mFoundationAmount;
        [UiBind("基金 icon")]
        UIImage mFoundationImg;
        [UiBind("基金 分组")]
        UIToggles mFoundationToggles;
        [UiBind("开服基金 页签")]
        UIBtn mFoundationBtn;
        [UiBind("全民福利 页签")]
        UIBtn mPeopleWelfare;
        [UiBind("全民福利 节点")]
        GameObject mWelfareLine;
        [UiBind("全民福利 进度")]
        UIImage mFoundationProgressLine;
        [UiBind("全民福利 大奖")]
        UIImage mWelfareBigReward;
        [UiBind("全民福利 大奖特效")]
        GameObject mWelfareBigRewardEffect;
        [UiBind("开服基金 视窗 ")]
        ScrollRect mFoundationScrollRect;
        [UiBind("基金按钮 正常图片")]
        UIImage mFoundationBtnNormal;
        [UiBind("基金按钮 按下图片")]
        UIImage mFoundationBtnPress;

        protected override void OnStart()
        {
            base.OnStart();
            // The as-cast yields null when the parameter is not an ActivityCenterActivity, and
            // InitActivities then falls back to the first tab.
            mSelectedActivity = mParam as ActivityCenterActivity;
            // Invitation is assigned before InitActivities and InitInvitation because the Invite
            // tab and the invitation handlers dereference it.
            Invitation = FriendManager.Instance.Invitation;
            Hf_ActivityManager.Instance.SendTouch(ActivityType.ActivityCenter, 0, 0, string.Empty);
            UIAudio.Play("DIALOG_APPEAR");
            mDetailActivity.UIOnClick((go) =>
            {
                GameUi.Instance.CreatePanel<PageCommonTip>(new PageCommonTip.TipData
                {
                    Title = TEXT.Activity_Tips_Detalis,
                    Content = TEXT.Get(mSelectedActivity.Data.Detail)
                }, true);
            });
            // The repair price is computed at click time, so it reflects the sign-in state of
            // whichever activity is selected when the button is pressed.
            mButtonMonthSignIn.OnClick = (go) => { MonthSignIn.Repair(string.Empty, false, GetRepairPrice()); };
            mWelfareBigReward.gameObject.UIOnClick((go) =>
            {
                OnWelfareBigReward();
            });
            mFoundationToggles.OnToggled = (btn) =>
            {
                if (btn == mFoundationBtn) { OnToggleFoundation(); }
                else { OnTogglePeopleWelfare(); }
            };
            InitActivities();
            InitInvitation();
            // Schedules RefreshBonusTips repeatedly so tab badges track changing reward counts;
            // ClearAll stops it with CancelInvoke.
            Invoke(RefreshBonusTips, 0.1f, 0.1f);
            if (mSelectedActivity != null)
            {
                mSelectedActivity.OnRefresh += Refresh;
                mSelectedActivity.Refresh();
            }
        }

        protected override bool OnApplicationBack()
        {
            return false;
        }

        /// <summary>
        /// Adds up the repair cost of every month sign-in entry that has a price, is not gained,
        /// and is in the Expired phase. For example, expired ungained days priced 10 and 20 plus
        /// one gained day give 30. The result is 0 when nothing qualifies, which disables the
        /// repair button in OnRefreshRepairButton.
        /// </summary>
        int GetRepairPrice()
        {
            int price = 0;
            foreach (var this_monthSignIn in mSelectedActivity.MonthSignIns)
            {

                var Price = this_monthSignIn.Value;
                if (Price.Price != null && !Price.IsGained && TimePhase.Expired == Price.TimePhase)
                {
                    price += Price.Price.Price;
                }
            }
            return price;
        }

        /// <summary>
        /// Rebuilds the tab menu from scratch. ClearAll runs first, so tabs from an earlier build
        /// and their badges are gone before new ones are added.
        /// </summary>
        void InitActivities()
        {
            ClearAll();
            string defaultTitle = "";
            List<KeyValuePair<int, ActivityCenterActivity>> ActivityCenters = new List<KeyValuePair<int, ActivityCenterActivity>>(Hf_ActivityManager.Instance.ActivityCenterActivities);

            // The comparer subtracts TabIDs, so tabs with TabIDs 3, 1, 2 end up in the order 1, 2,
            // 3.
            ActivityCenters.Sort((KeyValuePair<int, ActivityCenterActivity> lhs, KeyValuePair<int, ActivityCenterActivity> rhs) => lhs.Value.Data.TabID - rhs.Value.Data.TabID);

            // Uses the count before fully gained activities are skipped, so the root stays active
            // even if every activity is skipped below.
            mRootActivity.SetActive(ActivityCenters.Count > 0);
            mRootNotice.SetActive(false);

            Menu.OnSelect = OnMenuSelect;
            for (int i = 0; i < ActivityCenters.Count; i++)
            {
                ActivityCenterActivity val = ActivityCenters[i].Value;

                // Fully gained activities get no tab and no PagingActivityData entry.
                if (val.IsAllGained())
                    continue;

                PagingActivityData pagingActivityData = new PagingActivityData();
                pagingActivityData.InitUi(val);

                var titleName = TEXT.Get(val.Data.TabName);
                if (string.IsNullOrEmpty(titleName))
                {
                    // An empty tab name stops the build with an exception, because tabs are
                    // matched by their title text.
                    throw new Exception("Text表里 未填写对应的TabName  OperateSignTask_ID: " + val.Data.ID);
                }
                // Titles must be unique because OnMenuSelect and RefreshBonusTips look tabs up by
                // Name. A duplicate title would always resolve to the first match, so this throws
                // instead.
                MenuList.ForEach((UIMenu.Data menuItem) =>
                {
                    if (menuItem._Title.Equals(titleName))
                    {
                        throw new Exception("含有相同的标签名称了，策划改下   OperateSignTask_Name：" + titleName);
                    }
                });

                // Challenge copy tabs get their sub-copies as submenu entries; RefreshBonusTips
                // later attaches badges to those entries.
                if (val.Data.ActivityType == (int)ActivityConfig.ChallengeCopy && Hf_ActivityManager.Instance.ChallengeCopy != null)
                    MenuList.Add(new UIMenu.Data(titleName, Hf_ActivityManager.Instance.ChallengeCopy.Challenge.SubCopys.ToArray()));
                else MenuList.Add(new UIMenu.Data(titleName));
                mMenuListData.Add(pagingActivityData);
                if (mSelectedActivity != null && mSelectedActivity.Data.ID == val.Data.ID)
                {
                    defaultTitle = TEXT.Get(val.Data.TabName);
                }
                // When no parameter matched yet, the first added tab becomes the default. For
                // example, with tabs A, B, C and a parameter pointing at B, defaultTitle ends up as B;
                // with no parameter it stays A.
                if (string.IsNullOrEmpty(defaultTitle))
                {
                    defaultTitle = TEXT.Get(val.Data.TabName);
                }
            }
            // With no tabs left, the menu gets no data and nothing is selected, so no sub-view is
            // filled.
            if (MenuList.Count > 0)
            {
                Menu.ShowData = MenuList.ToArray();
                Menu.Default = defaultTitle;
                Menu.Select(defaultTitle);
            }
        }
        /// <summary>
        /// Finds the first entry whose Name equals the selected title. An entry with an activity
        /// opens the activity view and passes the submenu along; any other entry is treated as a
        /// notice.
        /// </summary>
        private void OnMenuSelect(string menu, string subMenu)
        {
            PagingActivityData activityData = mMenuListData.Find((PagingActivityData f) => f.Name == menu);
            if (activityData != null)
            {
                if (activityData.ActivityCenterActivity != null)
                {
                    OnSelectedActivity(activityData.ActivityCenterActivity, subMenu);
                }
                else
                {
                    OnSelectedNotice(activityData.ActivityNoticeConfig);
                }
            }
        }

        /// <summary>
        /// Runs on the repeating timer. A badge is created lazily the first time a tab's count is
        /// positive, then updated. At zero or below, an existing badge is only hidden, so badges
        /// persist until ClearAll destroys them.
        /// </summary>
        private void RefreshBonusTips()
        {
            mMenuListData.ForEach((PagingActivityData val) =>
            {
                var btn = Menu.GetBtn(val.Name);
                if (btn != null && val.GetBonusTips() > 0)
                {
                    if (val.BonusTips == null)
                    {
                        var bonusTips = CreateListitem<UnitBonusCountTips>(btn.gameObject, null);
                        val.InitBonusTips(bonusTips);
                    }
                    val.UpdateBonusTips();
                }
                else if (btn != null && val.GetBonusTips() <= 0)
                {
                    if (val.BonusTips != null)
                    {
                        val.BonusTips.gameObject.SetActive(false);
                    }
                }
                // Challenge copy tabs repeat the same create, update or hide logic for each
                // sub-copy button, keyed by the copy.
                if (val.ActivityCenterActivity.Data.ActivityType == (int)ActivityConfig.ChallengeCopy && Hf_ActivityManager.Instance.ChallengeCopy != null)
                {
                    Hf_ActivityManager.Instance.ChallengeCopy.Challenge.SubCopys.ForEach((copy) =>
                     {
                         btn = Menu.GetBtn(val.Name, copy);
                         if (btn != null && val.GetSubBonusTips(copy) > 0)
                         {
                             if (val.FindSubBonusTips(copy) == null)
                             {
                                 var bonusTips = CreateListitem<UnitBonusCountTips>(btn.gameObject, null);
                                 val.InitSubBonusTips(copy, bonusTips);
                             }
                             val.UpdateSubBonusTips(copy);
                         }
                         else if (btn != null && val.GetSubBonusTips(copy) <= 0)
                         {
                             if (val.FindSubBonusTips(copy) != null)
                             {
                                 val.FindSubBonusTips(copy).gameObject.SetActive(false);
                             }
                         }
                     });
                }
            });
        }

        /// <summary>
        /// Switches the panel to one activity in this order: detach the old refresh handler, report
        /// the view, work out the time phase, set view visibility, close old items, then fill the
        /// view for the activity's type.
        /// </summary>
        private void OnSelectedActivity(ActivityCenterActivity val, string subMenu = "")
        {
            if (mSelectedActivity != null) mSelectedActivity.OnRefresh -= Refresh;
            mSelectedActivity = val;
            Hf_ActivityManager.Instance.SendTouch(ActivityType.ActivityCenter, val.Data.ID, 0, val.Data.EditionData);
            var StartTime = ActivityUtils.GetStartTime(val.Time);
            var Now = ActivityUtils.GetServerTime();
            var _DayDiff = ActivityUtils.DayDiff(StartTime, Now);
            // The time phase comes from the day difference between the activity start and the
            // server time, bounded by 0 and uiLastDay, and is passed to each task element.
            var TimePhase = ActivityUtils.GetTimePhase(_DayDiff, 0, (int)val.Time.uiLastDay);

            var ActivityCenterConfig = (ActivityConfig)val.Data.ActivityType;
            // Stored so RefreshInvitation only rebuilds invitation reward items while the Invite
            // tab is showing.
            mActivityConfig = ActivityCenterConfig;

            mRootActivityMonthSignIn.SetActive(ActivityCenterConfig == ActivityConfig.MonthSignIn);
            mActivityScrollRect.gameObject.SetActive(ActivityCenterConfig == ActivityConfig.Activity);
            mRootActivityNotice.SetActive(ActivityCenterConfig == ActivityConfig.Notice || ActivityCenterConfig == ActivityConfig.DropItem || ActivityCenterConfig == ActivityConfig.CreditsExchange);

            // The activity root is active for every type but MonthSignIn; the Invite case hides it
            // again below.
            mRootActivity.SetActive(ActivityCenterConfig != ActivityConfig.MonthSignIn);

            mFoundation.gameObject.SetActive(ActivityCenterConfig == ActivityConfig.Foundation);

            mFriendInvite.SetActive(ActivityCenterConfig == ActivityConfig.Invite);

            mAssemblyWelfare.SetShow(ActivityCenterConfig == ActivityConfig.ActivityCenterAssemblyWelfare);

            ChallengeCopy.SetShow(ActivityCenterConfig == ActivityConfig.ChallengeCopy);

            mTitleMonthSignIn.text = ActivityUtils.GetActivityTime(val.Data.YTD, val.Data.Time, val.Data.Duration);
            mDateActivity.text = ActivityUtils.GetActivityTime(val.Data.YTD, val.Data.Time, val.Data.Duration);

            mDateActivity.gameObject.SetActive(val.Data.TimeShow == 1);

            if (!string.IsNullOrEmpty(val.Data.TimePosition))
            {
                // TimePosition must be two integers separated by '#'. For example, "120#-40"
                // places the date text at anchoredPosition (120, -40).
                string[] timePosition = val.Data.TimePosition.Split('#');
                mDateActivity.gameObject.UIRectTransform().anchoredPosition = new Vector2(int.Parse(timePosition[0]), int.Parse(timePosition[1]));
            }
            mRootNotice.gameObject.SetActive(false);

            // Items from the previous tab are closed before the case below creates new ones under
            // the same handler list.
            ClearItem();
            switch (ActivityCenterConfig)
            {
                case ActivityConfig.MonthSignIn:
                    var mitr = val.MonthSignIns.GetEnumerator();
                    // index starts at -1 so the pre-increment numbers the first entry 0.
                    // scrollIndex ends on the last entry flagged today.
                    int index = -1;
                    int scrollIndex = 0;
                    while (mitr.MoveNext())
                    {
                        var data = mitr.Current.Value;
                        var monthSignIn = CreateItem<MonthSignIn>(mContentMonthSignIn);
                        monthSignIn.InitData(++index, data);
                        if (data.today)
                        {
                            scrollIndex = index;
                        }
                    }
                    // For example, if today is the 20th entry (index 19), 19 >= 14, so the list
                    // scrolls to the bottom (0); an index of 5 keeps it at the top (1).
                    mScrollRectMonthSignIn.verticalNormalizedPosition = scrollIndex >= 14 ? 0 : 1;
                    OnRefreshRepairButton();
                    break;
                case ActivityConfig.Activity:
                    // Tasks are shown in GetTaskRewardList order.
                    var tasks = GetTaskRewardList(val);
                    for (int e = 0; e < tasks.Count; e++)
                    {
                        var value = tasks[e].Value;
                        // ApiName 4 creates no element; 20, 22 and 28 get dedicated element types,
                        // and every other value uses ElementActivityCenter.
                        if (4 == value.Data.ApiName)
                        {

                        }
                        else if (20 == value.Data.ApiName)
                        {
                            var element = CreateItem<ElementActivityChange>(mActivityScrollRect.content.gameObject);
                            element.InitData(val, value, TimePhase);
                        }
                        else if (22 == value.Data.ApiName)
                        {
                            var element = CreateItem<ElementActivityAccumulativeRecharge>(mActivityScrollRect.content.gameObject);
                            element.InitData(value, TimePhase);
                        }
                        else if (28 == value.Data.ApiName)
                        {
                            var element = CreateItem<ElementActivityCenterSurvey>(mActivityScrollRect.content.gameObject);
                            element.InitData(value, TimePhase);
                        }
                        else
                        {
                            var element = CreateItem<ElementActivityCenter>(mActivityScrollRect.content.gameObject);
                            element.InitData(value, TimePhase);
                        }
                    }

                    mBannerActivity.UISet(val.Data.Banner, "AD");

                    // The detail button appears only when the activity's detail text resolves to a
                    // non-empty string.
                    mDetailActivity.SetActive(!string.IsNullOrEmpty(TEXT.Get(val.Data.Detail)));

                    mActivityScrollRect.verticalNormalizedPosition = 1;
                    break;
                case ActivityConfig.Notice:
                case ActivityConfig.DropItem:
                case ActivityConfig.CreditsExchange:
                    mBannerActivity.UISet(val.Data.Banner, "AD");
                    mActivityNoticeText.text = TEXT.Get(val.Data.Detail);
                    mRootNoticeText.verticalNormalizedPosition = 1;
                    mDetailActivity.SetActive(false);
                    break;
                case ActivityConfig.Foundation:
                    // The foundation view always opens on the fund tab, not on the welfare line.
                    mFoundationToggles.Toggle(mFoundationBtn);

                    mFoundationScrollRect.verticalNormalizedPosition = 1;
                    mFoundationActivity = val;
                    // The previous reward's callback is cleared before mReward is replaced, so
                    // that reward no longer calls RefreshFoundation.
                    if (mReward != null)
                    {
                        mReward.OnRefresh = null;
                    }
                    // Rewards are keyed by TabID. If none is found, the method returns here, so
                    // the buy button, prices and banners are not set up for this tab.
                    if (!val.FoundationRewards.TryGetValue(val.Data.TabID, out mReward))
                    {
                        DebugUtils.LogError("Not Find Foundation Data id:" + val.Data.TabID);
                        return;
                    }
                    // Registers only when the callback is empty, so switching back to the same
                    // foundation tab does not subscribe RefreshFoundation twice.
                    if (mReward.OnRefresh == null) mReward.OnRefresh += RefreshFoundation;

                    mReward.Refresh(val, mReward);
                    var rechargeData = TableManager.GetRechargeData(val.Data.ProductId);
                    // The click handler captures this tab's recharge data. On a successful payment
                    // the SDK calls OnFoundationPaySucc, which confirms the purchase with the
                    // server.
                    mFoundationBuy.OnClick = (go) =>
                    {
                        int areaNo = xPlayerPrefs.GetInt("Acc_id_overseas");
                        int areaPlat = xPlayerPrefs.GetInt(RequestManager.AREANO);
                        long roleId = PlayerManager.Instance.Uid;
                        string roleName = PlayerManager.Instance.Name;
                        long productId = (long)rechargeData.ID;
                        int serverId = 0;
                        string productName = TEXT.Get(rechargeData.Info);

                        SdkManager.Payment(areaNo, areaPlat, roleId, roleName,
                            (int)productId, productName, serverId, rechargeData.Price, OnFoundationPaySucc);
                    };
                    mFoundationAmount.text = Utils.GetCurrency(rechargeData.Price);
                    mFoundationImg.UISetCurrency();
                    mFoundationImg.SetNativeSize();

                    mBannerActivity.UISet(val.Data.Banner, "AD");

                    mFoundationBtnNormal.UISet(val.Data.Condition0, "AD");

                    mFoundationBtnPress.UISet(val.Data.Condition1, "AD");

                    mActivityScrollRect.verticalNormalizedPosition = 1;

                    mDetailActivity.SetActive(!string.IsNullOrEmpty(TEXT.Get(val.Data.Detail)));
                    break;
                case ActivityConfig.Invite:
                    mRootNotice.SetActive(false);
                    mRootActivity.SetActive(false);
                    mRootActivityMonthSignIn.SetActive(false);
                    RefreshInvitation();
                    // The "my invitation code" tab is usable only when the player's level is at
                    // least Invitation.Data.Old.
                    mButtonMyInvitationCode.IsValid = PlayerManager.Instance.Level >= Invitation.Data.Old;
                    mInviteToggles.Toggle(mButtonInvitationCode);

                    break;
                case ActivityConfig.ActivityCenterAssemblyWelfare:
                    mAssemblyWelfare.InitAssemblyWelfare();
                    break;
                case ActivityConfig.ChallengeCopy:
                    ChallengeCopy.InitChallengeCopy(subMenu);
                    break;
            }
        }

        /// <summary>
        /// Sorts a copy of the tasks: ungained before gained, then completed before uncompleted,
        /// then by ascending Order. For example, task A gained, task B completed but not gained,
        /// and task C neither with Order 1 sort as B, C, A.
        /// </summary>
        private List<KeyValuePair<int, ActivityCenterTask>> GetTaskRewardList(ActivityCenterActivity val)
        {
            var tasks = new List<KeyValuePair<int, ActivityCenterTask>>(val.Tasks);
            tasks.Sort((KeyValuePair<int, ActivityCenterTask> lhs, KeyValuePair<int, ActivityCenterTask> rhs) =>
            {
                if (lhs.Value.IsGained != rhs.Value.IsGained)
                {
                    return lhs.Value.IsGained ? 1 : -1;
                }
                else if (lhs.Value.IsCompleted != rhs.Value.IsCompleted)
                {
                    return lhs.Value.IsCompleted ? -1 : 1;
                }
                else
                    return lhs.Value.Data.Order - rhs.Value.Data.Order;
            });
            return tasks;
        }

        /// <summary>
        /// Public so other code can update the repair button after sign-in state changes; it does
        /// nothing until an activity is selected.
        /// </summary>
        public void OnRefreshRepairButton()
        {
            if (mSelectedActivity != null)
            {
                mButtonMonthSignIn.IsValid = GetRepairPrice() > 0;
            }
        }

        public void UpdateSpendItem()
        {
            ChallengeCopy.UpdateSpendCount();
        }

        /// <summary>
        /// Shows a notice tab. It does not change mSelectedActivity or close current items, and the
        /// scrolling notice text is shown only for NoticeType 0.
        /// </summary>
        private void OnSelectedNotice(ActivityNoticeConfig val)
        {
            Hf_ActivityManager.Instance.SendTouch(ActivityType.Notice, val.ID, 0, string.Empty);

            mRootActivity.gameObject.SetActive(false);
            mRootActivityMonthSignIn.gameObject.SetActive(false);
            mRootNotice.gameObject.SetActive(true);
            mBannerNotice.UISet(val.Banner, "AD");
            mDetailNotice.text = val.Content;
            mRootNoticeText.gameObject.SetActive(val.NoticeType == 0);
        }

        /// <summary>
        /// All list items go through here so ClearItem can close them later.
        /// </summary>
        private T CreateItem<T>(GameObject parent) where T : ListitemHandler
        {
            var element = ILCreateListitem<T>(parent) as T;
            mListitemHandlers.Add(element);
            return element;
        }
        /// <summary>
        /// The invitation goods lists are cleared too, because their items sit in mListitemHandlers
        /// and are closed by the loop below.
        /// </summary>
        private void ClearItem()
        {
            mNewGoods.Clear();
            mOldGoods.Clear();
            for (int i = 0; i < mListitemHandlers.Count; i++)
            {
                mListitemHandlers[i].Close();
            }
            mListitemHandlers.Clear();
        }
        /// <summary>
        /// The badge timer is cancelled first so RefreshBonusTips does not run while the menu data
        /// is being cleared. Handlers are dropped from the list without Close here; CloseChilds
        /// follows.
        /// </summary>
        private void ClearAll()
        {
            CancelInvoke(RefreshBonusTips);
            mMenuListData.ForEach((PagingActivityData val) =>
            {
                if (val.BonusTips != null)
                {
                    BaseObject.Destroy(val.BonusTips);
                }
                val.Close();
            });
            mMenuListData.Clear();
            MenuList.Clear();
            mListitemHandlers.Clear();
            CloseChilds();
        }

        /// <summary>
        /// Assigning null removes every subscriber on the shared invitation, activity and reward
        /// objects, not only this panel's handlers.
        /// </summary>
        protected override void OnClose()
        {
            UIAudio.Play("DIALOG_DISAPPEAR");
            ClearAll();

            Invitation.OnFresh = null;

            SdkManager.CleanPaymentCallback();
            if (mSelectedActivity != null)
                mSelectedActivity.OnRefresh = null;

            if (mReward != null && mReward.OnRefresh != null)
                mReward.OnRefresh = null;

            ChallengeCopy.Clear();
        }

        #region 开服基金

        /// <summary>
        /// Called by the payment SDK after a successful foundation purchase. It asks the server to
        /// record the buy for the current fund's TabID.
        /// </summary>
        private void OnFoundationPaySucc()
        {
            if (mReward != null && mFoundationActivity != null)
            {
                GameNet.Main.Request(MsgModule.Activity, MsgModule_Activity.MsgId.Msg_Activity_BuyFundation, new Msg_Activity_BuyFundation_CS()
                {
                    uiActivityId = (uint)mFoundationActivity.Data.TabID
                }, (ResultCode result, byte[] data) =>
                {
                    if (result == ResultCode.ResultCode_Success)
                    {
                        var rsp = GameNet.Deserialize<Msg_Activity_BuyFundation_SC>(data);
                        // mFoundationActivity is read when the reply arrives, so a reply for a
                        // fund that is no longer current is ignored. On a match, the timestamp set
                        // here makes RefreshFoundation disable the buy button.
                        if (rsp.uiActivityId == mFoundationActivity.Data.TabID)
                        {
                            mReward.BoughtTimestamp = rsp.llBoughtTimestamp;

                            mReward.Refresh(mFoundationActivity, mReward);
                        }
                    }
                }, true);
            }
        }

        /// <summary>
        /// Redraws the welfare line for a reward record. RewardItems must hold at least one entry,
        /// since its last entry is the big reward that sets the line's full length.
        /// </summary>
        private void RefreshFoundation(ActivityCenterActivity val, ActivityCenterFoundationReward reward)
        {
            var StartTime = ActivityUtils.GetStartTime(val.Time);
            var Now = ActivityUtils.GetServerTime();
            var _DayDiff = ActivityUtils.DayDiff(StartTime, Now);
            var TimePhase = ActivityUtils.GetTimePhase(_DayDiff, 0, (int)val.Time.uiLastDay);

            // Buying stays possible only while the reward is neither marked bought nor carries a
            // purchase timestamp.
            mFoundationBuy.IsValid = (!reward.Bought && !(reward.BoughtTimestamp > 0));

            // Closes previously placed tier items before new ones are laid out.
            ClearItem();

            var rewardItems = reward.RewardItems;
            var length = rewardItems[rewardItems.Count - 1].data.Condition;
            var maxWidth = mFoundationProgressLine.gameObject.UIRectTransform().rect.width;
            var unitWidth = maxWidth / length;
            // Every tier but the last (the big reward) is placed on the welfare line at its Condition.
            for (int i = 0; i < rewardItems.Count - 1; i++)
            {
                var item = CreateItem<ElementActivityCenterFoundationItem>(mWelfareLine);
                item.InitData(rewardItems[i], reward.GainedId, reward.TotalCount);
                item.transform.anchoredPosition = new Vector2(unitWidth * rewardItems[i].data.Condition, 0);
            }
            // The big-reward effect shows only once TotalCount reaches the last tier and the big
            // reward is still unclaimed.
            mWelfareBigRewardEffect.SetActive(reward.TotalCount >= length && !reward.BigRewardGained);
            if (!reward.BigRewardGained)
            {                
                mWelfareBigReward.UISet(TEXT.Activity_Foundation_GodBoxCloseUrl, "Props");
            }
            else
            {
                mWelfareBigReward.UISet(TEXT.Activity_Foundation_GodBoxOpenUrl, "Props");
            }
        }

        /// <summary>
        /// Handles a click on the big reward, using the last reward item. If TotalCount is below
        /// its Condition (say 250 against 300), or the reward is already gained, only a tip is
        /// shown. Otherwise the server is asked to grant it, and on success the reward is marked
        /// gained and redrawn.
        /// </summary>
        private void OnWelfareBigReward()
        {
            var bigReward = mReward.RewardItems[mReward.RewardItems.Count - 1].data;
            if (mReward.TotalCount < bigReward.Condition)
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Foundation_RewardCanotGain, false);
            }
            else if (mReward.TotalCount >= bigReward.Condition && mReward.BigRewardGained)
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Foundation_RewardGained, false);
            }
            else
            {
                GameNet.Main.Request(MsgModule.Activity, MsgModule_Activity.MsgId.Msg_GainedFundation, new Msg_GainedFundation_CS()
                {
                    uiActivityId = (uint)bigReward.TabID,
                    uiIndex = (uint)bigReward.ID,
                }, (ResultCode result, byte[] data) =>
                {
                    if (result == ResultCode.ResultCode_Success)
                    {
                        var rsp = GameNet.Deserialize<Msg_GainedFundation_SC>(data);
                        if (rsp.uiActivityId == bigReward.TabID)
                        {
                            mReward.BigRewardGained = true;
                            mReward.GainedId.Add(rsp.uiIndex);

                            mReward.Refresh(mFoundationActivity, mReward);
                        }
                    }
                }, true);
            }
        }

        /// <summary>
        /// Reward record of the currently shown foundation tab; OnFoundationPaySucc and
        /// OnWelfareBigReward both update it.
        /// </summary>
        ActivityCenterFoundationReward mReward;

        /// <summary>
        /// Activity that mReward belongs to, set whenever a foundation tab is opened.
        /// </summary>
        ActivityCenterActivity mFoundationActivity;

        /// <summary>
        /// The fund list and the welfare line are mutually exclusive; each toggle handler shows one
        /// and hides the other.
        /// </summary>
        private void OnToggleFoundation()
        {
            mFoundationScrollRect.gameObject.SetActive(true);
            mWelfareLine.gameObject.SetActive(false);
        }

        private void OnTogglePeopleWelfare()
        {
            mFoundationScrollRect.gameObject.SetActive(false);
            mWelfareLine.gameObject.SetActive(true);
        }

        #endregion 开服基金
        #region 好友邀请
        [UiBind("好友邀请 节点")]
        GameObject mFriendInvite;
        [UiBind("好友邀请功能 分组")]
        UIToggles mInviteToggles;
        [UiBind("输入邀请码 页签")]
        UIBtn mButtonInvitationCode;
        [UiBind("我的邀请码 页签")]
        UIBtn mButtonMyInvitationCode;
        [UiBind("输入邀请码 节点")]
        GameObject mInviteContent;
        [UiBind("我的邀请码 节点")]
        GameObject mMyInviteContent;
        [UiBind("邀请码 文本")]
        InputField mInvitationText;
        [UiBind("我的邀请码 文本")]
        InputField mMyInvitationText;
        [UiBind("复制邀请码")]
        UIBtn mCopyInvitationCode;
        [UiBind("分享按钮")]
        UIBtn mShare;
        [UiBind("新玩家 奖励挂点")]
        GameObject mNewRewardContent;
        [UiBind("老玩家 奖励挂点")]
        GameObject mOldRewardContent;
        [UiBind("邀请 人数")]
        UIText mInvitationNum;
        [UiBind("使用 邀请码")]
        UIBtn mUseInvitationCode;
        [UiBind("邀请规则按钮")]
        UIBtn mInvitationRule;
        [UiBind("邀请好友时间限制")]
        UIText mInvitationTime;

        /// <summary>
        /// Invitation reward items of the Invite tab, kept so RefreshInvitation can call RefreshUI
        /// on them; ClearItem empties both lists.
        /// </summary>
        private List<ElementFriendInvitationRewardItem> mNewGoods = new List<ElementFriendInvitationRewardItem>();
        private List<ElementFriendInvitationRewardItem> mOldGoods = new List<ElementFriendInvitationRewardItem>();

        /// <summary>
        /// Shared invitation state taken from FriendManager in OnStart. The server replies and
        /// UseInvitationCodeHandler write into it.
        /// </summary>
        private FriendInvitation Invitation;
        private ActivityConfig mActivityConfig;
        /// <summary>
        /// Registered on Invitation.OnFresh. Outside the Invite tab it only refreshes items still
        /// listed, and that list is empty after a ClearItem.
        /// </summary>
        private void RefreshInvitation()
        {
            if (Invitation == null) return;

            // On the invite tab the reward items are rebuilt from the invitation's goods.
            mInvitationNum.text = Invitation.CodeUseCount;
            // The "use code" button is available only while no invitation code has been used.
            mUseInvitationCode.IsValid = !Invitation.UseCode;
            FriendManager.Instance.UpdateFriendApplyTip();

            RefreshInvitationId();

            if (mActivityConfig == ActivityConfig.Invite)
            {
                ClearItem();
                Invitation.NewGoods.ForEach((FriendInvitationGoods goods) => { var item = CreateItem<ElementFriendInvitationRewardItem>(mNewRewardContent); item.InitData(goods); mNewGoods.Add(item); });
                Invitation.OldGoods.ForEach((FriendInvitationGoods goods) => { var item = CreateItem<ElementFriendInvitationRewardItem>(mOldRewardContent); item.InitData(goods); mOldGoods.Add(item); });
            }

            if (mNewGoods.Count > 0)
                mNewGoods.ForEach((ElementFriendInvitationRewardItem item) => item.RefreshUI());

            if (mOldGoods.Count > 0)
                mOldGoods.ForEach((ElementFriendInvitationRewardItem item) => item.RefreshUI());
        }

        /// <summary>
        /// Touches the input field only while the "enter code" tab is active. An already used code
        /// is shown read-only; otherwise the field is emptied and left editable.
        /// </summary>
        private void RefreshInvitationId()
        {
            if (Invitation.type == EInviteCodeAwardType.Used)
            {
                if (string.IsNullOrEmpty(Invitation.OtherCode))
                {
                    mInvitationText.readOnly = false;
                    mInvitationText.text = string.Empty;
                }
                else
                {
                    mInvitationText.text = Invitation.OtherCode;
                    mInvitationText.readOnly = true;
                }
            }
        }

        /// <summary>
        /// Wires the invitation tabs and buttons once per panel start, then requests award data and
        /// shows the "enter code" tab.
        /// </summary>
        private void InitInvitation()
        {
            mInviteToggles.OnToggled = (btn) =>
            {
                if (btn == mButtonInvitationCode)
                {
                    OnToggleInvite();
                }
                else
                {
                    OnToggleMyInvite();
                }
            };

            mInvitationRule.OnClick = (btn) =>
            {
                ActivityUtils.ShowActivityRule(TEXT.Get(Invitation.Data.Description));
            };


            mInvitationTime.text = TEXT.Activity_Friendinvitation_Time;

            string shareBg = "Update/PageShare_InvitationBG";
            mShare.OnClick = (btn) =>
            {
                // Background path and the player's own code are passed as one comma-joined string,
                // for example "Update/PageShare_InvitationBG,ABC123".
                ILRuntimeUtils.CreatePanel<PageActivityShare>(string.Format("{0},{1}", shareBg, mMyInvitationText.text), true);
            };

            mCopyInvitationCode.OnClick = (go) => SdkManager.CopyTextToClipboard(mMyInvitationText.text);

            mUseInvitationCode.OnClick = (go) => UseInvitationCodeHandler();
            // Subscribed with +=, and OnClose clears it with a null assignment.
            Invitation.OnFresh += RefreshInvitation;

            // The request is asynchronous, so the first RefreshInvitation shows cached data until
            // the reply arrives and calls Invitation.Refresh.
            FriendInviteAwardReq();
            RefreshInvitation();
            mInviteToggles.Toggle("Btn_InvitationID");
        }


        private void OnToggleInvite()
        {
            // The tab choice is stored on Invitation.type, and RefreshInvitationId reads it to
            // decide whether to touch the input field.
            Invitation.type = EInviteCodeAwardType.Used;
            mInviteContent.SetActive(true);
            mMyInviteContent.SetActive(false);
            RefreshInvitationId();
        }
        /// <summary>
        /// The own code is always shown read-only, taken from Invitation.SelfCode.
        /// </summary>
        private void OnToggleMyInvite()
        {
            Invitation.type = EInviteCodeAwardType.Created;
            mInviteContent.SetActive(false);
            mMyInviteContent.SetActive(true);
            mMyInvitationText.readOnly = true;
            mMyInvitationText.text = Invitation.SelfCode;
        }

        /// <summary>
        /// The request carries no fields; the reply is handled by OnGetFriendInviteAwardCallback.
        /// </summary>
        private void FriendInviteAwardReq()
        {
            GameNet.Main.Request(MsgModule.Friend, MsgModule_Friend.MsgId.Msg_GetFriendInviteAward, new Msg_GetFriendInviteAward_CS()
            {
            }, OnGetFriendInviteAwardCallback, true);
        }
        /// <summary>
        /// Copies the server's invitation counts and codes into Invitation and ignores failed
        /// replies. UseCode becomes true whenever the reply names another player's code.
        /// </summary>
        private void OnGetFriendInviteAwardCallback(ResultCode resultCode, byte[] data)
        {
            if (resultCode != ResultCode.ResultCode_Success)
                return;

            var rsp = GameNet.Deserialize<Msg_GetFriendInviteAward_SC>(data);
            Invitation.CodeUseCount = (int)rsp.used_count;
            Invitation.UseCode = !string.IsNullOrEmpty(rsp.other_invite_code);
            Invitation.SelfCode = rsp.self_invite_code;
            Invitation.OtherCode = rsp.other_invite_code;
            var news = Invitation.NewGoods;
            var olds = Invitation.OldGoods;

            if (rsp.new_award != null)
            {
                for (int i = 0; i < rsp.new_award.Count; i++)
                {
                    var new_award = rsp.new_award[i];
                    foreach (var item in news)
                    {
                        // An award is matched to a goods entry when its condition equals
                        // Data.Condition and its value equals Data.Price. Only the first matching
                        // entry is updated, and awards that match nothing are dropped.
                        if (new_award.condition == item.Data.Condition && new_award.value == item.Data.Price)
                        {
                            item.num = (int)new_award.num;
                            item.gainedNum = (int)new_award.gained_num;
                            break;
                        }
                    }
                }
            }

            if (rsp.old_award != null)
            {
                for (int i = 0; i < rsp.old_award.Count; i++)
                {
                    var old_award = rsp.old_award[i];
                    foreach (var item in olds)
                    {
                        if (old_award.condition == item.Data.Condition && old_award.value == item.Data.Price)
                        {
                            item.num = (int)old_award.num;
                            item.gainedNum = (int)old_award.gained_num;
                            break;
                        }
                    }
                }
            }

            Invitation.Refresh();
        }

        /// <summary>
        /// An empty code shows a tip and sends nothing. On success the code is stored as used and
        /// the invitation is refreshed; a failed reply changes nothing.
        /// </summary>
        private void UseInvitationCodeHandler()
        {
            if (string.IsNullOrEmpty(mInvitationText.text))
            {
                PageFlashTip.ShowFlashTip(TEXT.FRIEND_INVITE_CODE_CANT_NULL, false);
                return;
            }

            GameNet.Main.Request(MsgModule.Friend, MsgModule_Friend.MsgId.Msg_UseInviteCode, new Msg_UseInviteCodeReq()
            {
                invite_code = mInvitationText.text,
            }, (ResultCode result, byte[] data) =>
            {
                if (result == ResultCode.ResultCode_Success)
                {
                    Invitation.UseCode = true;
                    Invitation.OtherCode = mInvitationText.text;
                    Invitation.Refresh();

                    PageFlashTip.ShowFlashTip(TEXT.FRIEND_INVITE_SUCCESS, false);
                }
            }, false);
        }

        #endregion 好友邀请
    }
}
