// Stand-in for the game client: the activity data tables the hot-update assembly constructs (rows from data/tables/<ClassName>.json).
// Rows are keyed by their position (from 1) unless the code looks them up by a field.
using System.Collections.Generic;

public class TableActivityMainTableData : TableRows<TableActivityMainTableData.tData>
{ public class tData { public int ModuleID, ActivityID, Version, Popup, Day; public string EntryIcon, EntryName, Rule, Date, Time; } }

public class TableActivityGoodsMain : TableRows<TableActivityGoodsMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, FreeRefresh, RefreshLimit; public string StartTime, EndTime, Banner, Des; } }
public class TableActivityGoodsData : TableRows<TableActivityGoodsData.tData>
{ public class tData { public int ID, ModuleID, ActivityID, GroupID, GoodsID, Limit, LimitType, LimitValue; public bool Reset; public string StartTime, EndTime, GiftName, NewPrice, OldPrice, Reward; } }
public class TableActivityGoodsRefreshPrice : TableRows<TableActivityGoodsRefreshPrice.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, Times; public string Cost; } }
public class TableActivityGiftChangePrice : TableRows<TableActivityGiftChangePrice.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, GoodsID, PurchaseNum; public string Price; } }

public class TableActivityProgressMain : TableRows<TableActivityProgressMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID; public string StartTime, EndTime, Banner, Des; } }
public class TableActivityProgressGift : TableRows<TableActivityProgressGift.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, Progress; public bool SpecialShow; public string Reward, Description; } }

public class TableActivityPurchaseMain : TableRows<TableActivityPurchaseMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID; public string StartTime, EndTime, Des; } }
public class TableActivityPurchaseData : TableRows<TableActivityPurchaseData.tData>
{ public class tData { public int ID, ModuleID, ActivityID, GroupID, Limit, RechargeID, ShowProp; public bool Reset; public string StartTime, EndTime, NewPrice, OldPrice, Reward, RewardBG; } }
public class TableActivityFirstRechargeReward : TableRows<TableActivityFirstRechargeReward.tData>
{ public class tData { public int Type; public string Title, Slogan, Banner, BackSence, Img_FrontSence; } }

public class TableActivityMissionMain : TableRows<TableActivityMissionMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID; public string StartTime, EndTime, Banner, Des; } }
public class TableActivityMissionTask : TableRows<TableActivityMissionTask.tData>
{ public class tData { public int ID, ModuleID, ActivityID, GroupID, TaskID, Count; public string StartTime, EndTime, Content, ConValue, Reward; } }

public class TableActivityChallengeMain : TableRows<TableActivityChallengeMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, GundamID, PropID, InitVit, FreeTime; public string StartTime, EndTime, Banner, BannerTitle, Des; } }
public class TableActivityChallengeData : TableRows<TableActivityChallengeData.tData>
{
    public class tData
    {
        public int ModuleID, ActivityID, GroupID, Level, PrevLevel, Grade, Battle, Energy_Spend;
        public string StartTime, EndTime, LevelName, ItemID, FristReward, RewardShow, BannerShow, GundamShow, PictureShow;
    }
}

public class TableActivitySignMain : TableRows<TableActivitySignMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID; public string StartTime, EndTime, Banner, Des; } }
public class TableActivitySignData : TableRows<TableActivitySignData.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, LoginTime, PermitFactor; public string Reward; } }

public class TableActivityLotteryMain : TableRows<TableActivityLotteryMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID; public string StartTime, EndTime, Banner, Des, Cost; } }
public class TableActivityLotteryData : TableRows<TableActivityLotteryData.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, Index; } }

public class TableActivityDropItemMain : TableRows<TableActivityDropItemMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, RewardLimit; } }
public class TableActivityDropItemReward : TableRows<TableActivityDropItemReward.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID; } }
public class TableActivityDropItem : TableRows<TableActivityDropItem.tData>
{ public class tData { public int TabID, Day; } }

public class TableActivityRankItemMain : TableRows<TableActivityRankItemMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID; public string Des; } }
public class TableActivityRankItemReward : TableRows<TableActivityRankItemReward.tData>
{ public class tData { public int ID, ModuleID, ActivityID, GroupID; public string Rank, Reward; } }

public class TableActivityCDRewardMain : TableRows<TableActivityCDRewardMain.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID, CD; public string StartTime, EndTime; } }
public class TableActivityCDRewardReward : TableRows<TableActivityCDRewardReward.tData>
{ public class tData { public int ModuleID, ActivityID, GroupID; public long Time; public string Reward; } }

public class TableActivityFriendShare : TableRows<TableActivityFriendShare.tData>
{ public class tData { public int ModuleID, ActivityID, ShareCodeLevel, InputCodeLevel; public string ShareBanner, ShareText; } }

/// <summary>The questionnaire's survey rows (its reward), by module, activity and group.</summary>
public class TableActivityQuestionnaire : TableRows<TableActivityQuestionnaire.tData> { public class tData : TableActivitySurvey.tData { public int ModuleID, ActivityID, GroupID; } }

/// <summary>Row type only: its rows are the questionnaire table's.</summary>
public class TableActivitySurvey { public class tData { public string Reward; } }

// Activity centre. ApiText rows are looked up by a task's ApiName, i.e. by position.
public class TableActivityCenterTask : TableRows<TableActivityCenterTask.tData>
{
    public class tData
    {
        public int ID, TabID, ActivityType, TagType, JumpType, ProductId, Disappear, Duration, TimeShow;
        public string TabName, Banner, Detail, Link, Time, TimePosition, YTD, EditionData, Condition0, Condition1;
    }
}
public class TableActivityCenterTaskReward : TableRows<TableActivityCenterTaskReward.tData>
{
    public class tData
    {
        public int TabID, Order, ApiName, ActivityTextType, isOBT;
        public int Condition0, Condition1, Condition2, Condition3, Condition4, Condition5, Condition6, Condition7, Condition8;
        public int Reward0, Reward1, Reward2, Reward3, RewardNum0, RewardNum1, RewardNum2, RewardNum3;
        public string ActivityText;
    }
}
public class TableActivityCenterApiText : TableRows<TableActivityCenterApiText.tData>
{ public class tData { public string Condition0, Condition1, Condition2, Condition3, Condition4, Condition5, Condition6, Condition7, Condition8; } }
public class TableActivityCenterPublic : TableRows<TableActivityCenterPublic.tData>
{ public class tData { public int ID, TabID, Condition, Reward, Amount; } }
public class TableMonthSignIn : TableRows<TableMonthSignIn.tData>
{ public class tData { public int TabID; public string YTD; } }
/// <summary>Keyed by the sign-in date YTD (the code looks prices up by it; YTD is the key column).</summary>
public class TableMonthSignInPrice : TableByKey<string, TableMonthSignInPrice.tData>
{
    public TableMonthSignInPrice() : base(r => r.YTD) { }
    public class tData { public string YTD; public int Price; }
}

// Novice login, keyed by activity ID; its rewards name their activity in ID, so they are keyed by position.
public class TableNoviceLogin : TableByKey<int, TableNoviceLogin.tData>
{
    public TableNoviceLogin() : base(r => r.ID) { }
    public class tData { public int ID; public string EditionData, BannerUrl2, DescBannerUrl, DescBannerUrl2, GundamBannerUrl, PortraitBannerUrl, PortraitBannerUrl2; }
}
public class TableNoviceLoginReward : TableRows<TableNoviceLoginReward.tData>
{
    public class tData
    {
        public int ID, Day, Reward1, Reward2, Reward3, Num1, Num2, Num3;
        public bool IsFragment, PositionTop;
        public string Title, FragmentImageUrl;
    }
}

// Composite activities: rules keyed by ActivityID, discounts by ID, ApiText by position (a task's ApiName).
public class TableCompositeActivityRule : TableByKey<int, TableCompositeActivityRule.tData>
{
    public TableCompositeActivityRule() : base(r => r.ActivityID) { }
    public class tData { public int ActivityID; public string Banner, EditionData, ProgressReward; }
}
public class TableCompositeActivityTimeData : TableRows<TableCompositeActivityTimeData.tData>
{ public class tData { public int ID, ActivityID, TabID, Data, LastData, CompletionData; public bool VisibleData; public string Icon, TabNameCN, TabNameEN; } }
public class TableCompositeActivityTaskReward : TableRows<TableCompositeActivityTaskReward.tData>
{
    public class tData
    {
        public int ID, TabID, Order, ApiName, EventType, ActivityTextType, Condition0, Condition1, Condition2, Condition3, Condition4;
        public int Reward0, Reward1, Reward2, Reward3, RewardNum0, RewardNum1, RewardNum2, RewardNum3;
        public string ActivityText;
    }
}
public class TableCompositeActivityDiscount : TableByKey<int, TableCompositeActivityDiscount.tData>
{
    public TableCompositeActivityDiscount() : base(r => r.ID) { }
    public class tData { public int ID, ItemID, ItemNum, Price, PresentPrice; }
}
public class TableCompositeActivityApiText : TableRows<TableCompositeActivityApiText.tData>
{ public class tData { public string Condition0, Condition1, Condition2, Condition3, Condition4; } }

// The same tables under the names some activity code uses: they share the global table's rows and row type.
namespace TableActivityConfigs
{
    public class TableActivityDropItemMain : global::TableActivityDropItemMain { }
    public class TableActivityDropItemReward : global::TableActivityDropItemReward { }
    public class TableActivityLotteryMain : global::TableActivityLotteryMain { }
    public class TableActivityLotteryData : global::TableActivityLotteryData { }
    public class TableActivityMissionTask : global::TableActivityMissionTask { }
}
