/*
 * Loads all activity data from the server in one coroutine, one request at a time and in a fixed
 * order. First come the new-activity times, then the open-server times, which also go to the home,
 * team, loading and item managers. Then come novice sign-in and the two activity-center sign-ins
 * when the activity manager asks for them, and finally one GameLoadActivity request per module
 * whose RefreshActivityObject check passes. A failed response in any of the early, direct requests
 * ends the whole chain. A failed module load only logs a warning inside SendActivityLoadProto, and
 * the chain goes on with the next module.
 */
using System.Collections;
using ProtoBuf;
using ProtoMsg;
using static GameNet;
using HotFix_Project.Activity;
using HotFix_Project.Manager;
using UnityEngine;


namespace HotFix_Project.Hf_RequestManager
{
    public class Hf_RequestManager : BaseObject
    {
        static Hf_RequestManager sInstance = null;

        public static Hf_RequestManager Instance
        {
            get
            {
                // Created on first access when nothing has been set up.
                if (sInstance == null)
                    sInstance = new Hf_RequestManager();
                return sInstance;
            }
        }

        public static void InitRequestManager()
        {
            // Always builds a fresh instance and replaces any earlier one.
            sInstance = new Hf_RequestManager();
        }

        public static void Dispose()
        {
            ILRuntimeUtils.Log("活动: 请求活动 Dispose.....");
            if (sInstance != null)
            {
                // Pending invokes are cancelled before the instance is dropped.
                sInstance.CancelAllInvoke();
                sInstance = null;
            }
        }
        
        //请求开始
        public static void RequestHfActivityData()
        {
            ILRuntimeUtils.Log("活动: 请求活动开始.....");
            // Uses sInstance directly, not the Instance property, so the instance must already
            // exist through InitRequestManager or Instance. After Dispose, sInstance is null.
            sInstance.StartCoroutine(sInstance.RequestHfActivityDataCoroutine());
        }


        //请求主线
        IEnumerator RequestHfActivityDataCoroutine()
        {
            ILRuntimeUtils.Log("活动: 请求活动数据.....");
            {
                var coroutine =
                    Main.Request(MsgModule.GameComponent, MsgGameComponent.MsgId.HfActivityTimeCs,
                        new MsgGame_Load_ActivityTime_CS());

                // Waits for the response before NetResultCode and NetData are read.
                yield return coroutine;
                // A non-Success code stops the coroutine here, so none of the later requests are
                // sent.
                if (OnRequestError(coroutine.NetResultCode))
                    yield break;
                Hf_ActivityManager.Instance.OnLoadNewActivityStartTime(coroutine.NetResultCode, coroutine.NetData);
            }
            {
                //开服时间
                var coroutine = Main.Request(MsgModule.ActivityManager, MsgModule_Activity.MsgId.LoadStartTimeCs,
                    new Msg_Activity_LoadStartTime_CS());
                yield return coroutine;
                if (OnRequestError(coroutine.NetResultCode))
                    yield break;
                // The same start-time response is handed to several consumers in turn; ItemManager
                // receives only the data, not the result code.
                Hf_ActivityManager.Instance.OnLoadOldActivityStartTime(coroutine.NetResultCode, coroutine.NetData);

				HomeManager.Instance.SetHomeTime(coroutine.NetResultCode, coroutine.NetData);
				TeamManager.Instance.SetBossTime(coroutine.NetResultCode, coroutine.NetData);
				LoadingManager.Instance.SetLoadingTime(coroutine.NetResultCode, coroutine.NetData);
                ItemManager.Instance.SetShopOpenTime(coroutine.NetData);
            }

            //Refresh_NewPlayer
            if (Hf_ActivityManager.Instance.RefreshNoviceLogin())
            {
                var coroutine = Main.Request(MsgModule.ActivityManager, MsgModule_Activity.MsgId.LoadNoviceSignCs,
                    new Msg_LoadLoginedSign_CS());
                yield return coroutine;
                if (OnRequestError(coroutine.NetResultCode))
                    yield break;
                Hf_ActivityManager.Instance.OnLoadNoviceLogin(coroutine.NetResultCode, coroutine.NetData);
            }

            //活动中心
            if (Hf_ActivityManager.Instance.RefreshActivityCenter())
            {
                {
                    //每日签到
                    var coroutine = Main.Request(MsgModule.ActivityManager, MsgModule_Activity.MsgId.LoadSignTaskCs,
                        new Msg_LoadSignTask_CS());
                    yield return coroutine;
                    if (OnRequestError(coroutine.NetResultCode))
                        yield break;
                    Hf_ActivityManager.Instance.OnActivityCenterOther_Load(coroutine.NetResultCode, coroutine.NetData);
                }

                {
                    //月签到
                    var coroutine = Main.Request(MsgModule.ActivityManager, MsgModule_Activity.MsgId.LoadMonthSignCs,
                        new Msg_LoadMonthSign_CS());
                    yield return coroutine;
                    if (OnRequestError(coroutine.NetResultCode))
                        yield break;
                    Hf_ActivityManager.Instance.OnActivityCenterMonthSign_Load(coroutine.NetResultCode,
                        coroutine.NetData);
                }
            }
            
            //限时礼包 限时天降礼包
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.TimeGiftBag,
                Hf_ActivityManager.Instance.TimeGiftBag != null
                    ? Hf_ActivityManager.Instance.TimeGiftBag
                    : Hf_ActivityManager.Instance.NewTimeGiftBag))
            {
                // Yielding the nested routine waits for its response before the next module check.
                // A failure inside it does not stop this loop.
                yield return SendActivityLoadProto((uint) ActivityModule.TimeGiftBag);
            }

            //首次充值
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.FirstRecharge,
                Hf_ActivityManager.Instance.FirstRecharge))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.FirstRecharge);
            }

            //每日充值
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.EverydayRecharge,
                Hf_ActivityManager.Instance.EverydayRecharge))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.EverydayRecharge);
            }

            //充值兑换
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.RechargeExchange,
                Hf_ActivityManager.Instance.RechargeExchange))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.RechargeExchange);
            }

            //累充礼包  新期恒天
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.Accumulation,
                Hf_ActivityManager.Instance.Accumulation))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.Accumulation);
            }

            //限时供应周
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.TimeSupply,
                Hf_ActivityManager.Instance.TimeSupply))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.TimeSupply);
            }

            //活动关卡
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.CommonPVECopy,
                Hf_ActivityManager.Instance.ActivityCommonPVECopy))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.CommonPVECopy);
            }

            //PvE活动
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.ActivityPvE,
                Hf_ActivityManager.Instance.ActivityPvE))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.ActivityPvE);
            }
            
            //究极战斗
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.BattleAction,
                Hf_ActivityManager.Instance.CombatAction))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.BattleAction);
            }

			//荣耀之战
			if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.BattleAction,
				Hf_ActivityManager.Instance.GloriousBattle))
			{
				yield return SendActivityLoadProto((uint)ActivityModule.BattleAction);
			}

            //无畏要塞
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.Aegis,
                Hf_ActivityManager.Instance.ActivityAegisHome))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.Aegis);
            }
            
            //开服时间获取是异步的 所以要等开服获取成功
            Hf_ActivityManager.Instance.LoadOpenServer();
            
            //种子计划
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.Seed,
                Hf_ActivityManager.Instance.ActivitySeedHome))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.Seed);
            }

            //词条
			if (Hf_ActivityManager.Instance.RefreshActivityObject((int)ActivityModule.NationalDay2020,
				Hf_ActivityManager.Instance.NationalDay2020))
			{
				yield return SendActivityLoadProto((uint)ActivityModule.NationalDay2020);
			}

            //精英小队
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.GameTeam,
                Hf_ActivityManager.Instance.GameTeamHome))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.GameTeam);
            }

            //老带新活动
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int) ActivityModule.InviteFriend,
                Hf_ActivityManager.Instance.InviteFriendHome))
            {
                yield return SendActivityLoadProto((uint) ActivityModule.InviteFriend);
            }

            //组装福利
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int)ActivityModule.ActivityCenterAssemblyWelfare,
                Hf_ActivityManager.Instance.AssemblyWelfare))
            {
                yield return SendActivityLoadProto((uint)ActivityModule.ActivityCenterAssemblyWelfare);
            }

            //闯关挑战
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int)ActivityModule.ChallengeCopy,
                Hf_ActivityManager.Instance.ChallengeCopy))
            {
                yield return SendActivityLoadProto((uint)ActivityModule.ChallengeCopy);
            }

            //问卷
            if (Hf_ActivityManager.Instance.RefreshActivityObject((int)ActivityModule.Questionnaire,
                Hf_ActivityManager.Instance.Questionnaire))
            {
                yield return SendActivityLoadProto((uint)ActivityModule.Questionnaire);
            }

            ILRuntimeUtils.Log("活动: 请求活动数据结束");
        }

        /// <summary>
        /// Loads one module's activity data. On any non-Success code it logs the module id and
        /// returns without calling OnLoadActivityReceived, so that module keeps its previous data.
        /// </summary>
        public IEnumerator SendActivityLoadProto(uint moduleId)
        {
            var coroutine = Main.Request(MsgModule.GameComponent, MsgGameComponent.MsgId.GameLoadActivity,
                new MsgGame_Load_Activity_CS() {uiModuleID = moduleId});
            yield return coroutine;
            if (OnRequestError(coroutine.NetResultCode))
            {
                ILRuntimeUtils.LogWarning("活动协议没有返回: " + moduleId);
                yield break;
            }

            Hf_ActivityManager.Instance.OnLoadActivityReceived(coroutine.NetResultCode, coroutine.NetData);
        }


        /// <summary>
        /// Raised by OnRequestError whenever a response code is not Success.
        /// </summary>
        bool mRequestError = false;
        /// <summary>
        /// Returns true when the caller should stop. Success gives false and the chain continues;
        /// any other code logs a warning, sets mRequestError and gives true.
        /// </summary>
        bool OnRequestError(ResultCode code)
        {
            if (code == ResultCode.Success)
            {
                return false;
            }
            else
            {
                ILRuntimeUtils.LogWarning("state loading  is Erorr Code = " + code + "!!!!!!!!!!!!!");
                mRequestError = true;
                return true;
            }
        }
        
        
    }
}
