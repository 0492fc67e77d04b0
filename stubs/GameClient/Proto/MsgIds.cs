// Stand-in for the game client: protocol enums — result codes, modules, message ids and the small value enums of the messages.
// Names that are one module or one message under two spellings in src share one value.
// Sub-ids of the component call (MsgGame_Call_CS.uiMsgID) lie in one range with the literals src sends
// (progress 19, mission 22, sign 32, invite code 48, share 50, survey 60), grouped by component.

namespace ProtoMsg
{
    public enum ResultCode
    {
        Success = 0, RC_OK = 0, ResultCode_Success = 0, EnumErrorCode_NoError = 0,
        Failed = 1, InvalidRequest = 2, NotConnected = 3, NotInTime = 4, AlreadyGained = 5, NotEnoughItems = 6, LimitReached = 7,
    }

    public enum MsgModule
    {
        MsgModuleActivity = 1, ActivityManager = 1, MsgModule_Activity = 1, Activity = 1, activity = 1,
        // The component call goes as (MsgModuleHomeCity, ComponentCall_CS) and as (MsgModule_Game, MsgId_Request): one message.
        MsgModuleGame = 2, GameComponent = 2, MsgModule_Game = 2, MsgModuleHomeCity = 2,
        MsgModuleDevelop = 3,
        Friend = 4,
        MODULE_RANK = 5,
    }

    public class MsgGameComponent
    {
        public enum MsgId
        {
            HfActivityTimeCs = 1,
            GameLoadActivity = 2, MsgGameComponentCS_Component_Load = 2,
            MsgId_Request = 3, ComponentCall_CS = 3,
            MsgGameComponentSC_Component_Update = 4,
            // Component kinds (MsgGame_Update_PUSH.uiMsgID) and their call sub-ids.
            GiftBoxLoad = 10, MsgId_Refresh_Market = 11, MsgId_Buy_Market = 12,
            PurchaseLoad = 14,
            ProgressLoad = 18,
            MisstionLoad = 21,
            ChallengeLoad = 24,
            TransferLoad = 27, MsgId_Drag_Lottery = 28,
            SignLoad = 31,
            DropLoad = 35,
            DispatchLoad = 40,
            FriendShareLoad = 47,
            SurveyLoad = 59,
        }
    }

    public class MsgModule_Activity
    {
        public enum MsgId
        {
            LoadStartTimeCs = 1,
            EGameActivityCS_LoadLoginedSign = 2, LoadNoviceSignCs = 2,
            GainLoginedSign = 3,
            EGameActivityCS_LoadSignTask = 4, LoadSignTaskCs = 4,
            un_msg_gain_sign_task_award = 5,
            EGameActivityCS_LoadMonthSign = 6, LoadMonthSignCs = 6,
            EGameActivityCS_LoadOperatingActivityTask = 7,
            un_msg_gain_activity_task = 8,
            GainedOpenSvrTargetReward = 9,
            Msg_Activity_BuyFundation = 10,
            Msg_GainedFundation = 11, un_msg_gained_foundation = 11,
            EGameActivityCS_LoadDropItemInCenter = 12,
            Activity_Open_CS = 13,
            EGameActivityCS_TouchInterface = 14,
            // Pushes.
            EGameActivityPUSH_UpdateOperatingActivityTask = 20,
            EGameActivitySC_SignTask = 21,
            EGameActivitySC_Signed = 22,
            EGameActivitySC_Repair = 23,
            EGameActivitySC_Replacement = 24,
            EGameActivitySC_DropItemInCenter = 25,
            EGameActivityCS_UpdateFundation = 26,
            EGameActivityCS_UpdateFundationCount = 27,
        }
    }

    // Its share id is sent under the activity module, so its ids stay clear of MsgModule_Activity's.
    public class MsgModule_Develop
    {
        public enum MsgId { EGameDevelopSC_IDipslayPromote = 101, EMsgId_Share_Info_CS = 102 }
    }

    public class MsgModule_Friend
    {
        public enum MsgId { Msg_GetFriendInviteAward = 1, Msg_UseInviteCode = 2 }
    }

    public class MsgModule_Rank
    {
        public enum MsgId { MSG_GETARENARANK_CS = 1 }
    }

    // Same numbers as the activity centre's own ActivityConfig (PageActivityCenter.cs), compared with the same table field.
    public enum ActivityMainType { FriendInvite = 8, ActivityAssemblyWelfare = 12, ActivityChallengeCopy = 14 }
    public enum AwardState { RewardStateWait = 0, eStatus_Get = 1 }
    public enum EGloryType { EGLORYTYPE_FACEBOOK = 1, InvitationCode = 2 }
    public enum EInviteCodeAwardType { Created = 1, Used = 2 }
    public enum EShareChannel { ESHARECHANNEL_FACEBOOK = 1, ESHARECHANNEL_SAVELOCAL = 2 }
    public enum EShareType { ESHARETYPE_LINKURL = 1 }
    public enum EVipType { EVT_Vip = 1, EVT_SVip = 2 }
}
