/*
 * Base type for one activity: it holds the activity's time message, its module and activity ids,
 * its table row and its load time. DistributeProto casts a protocol id to MsgGameComponent.MsgId
 * and hands the payload to one virtual Update hook; every hook is empty here, so subclasses do the
 * parsing. Whatever the id, it then fires OnRefresh and asks the PageHead panel to redraw its
 * activity buttons. InitData(module, activityId) stores the ids, InitData() copies the entry icon
 * from Data, and OnLoad stamps the server time.
 */
using System;
using ProtoBuf;
using ProtoMsg;
using UnityEngine;

namespace HotFix_Project.Activity
{
    public class BaseActivity
    {
        /*******ILRuntime 公开 ***********/
        public MsgGame_ActivityTime Time;
        public int ModuleId;
        public int ActivityId;
        public DateTime mLoadServerTime;
        /// <summary>
        /// Listener fired by Refresh; when it is null, Refresh does nothing.
        /// </summary>
        public  Action OnRefresh;
        public  TableActivityMainTableData.tData Data;
        public void Refresh()
        {
            if (OnRefresh != null)
                OnRefresh.Invoke();
        }
        
        
        /*******ILRuntime 公开 : Over ********/

        public string EntryIcon = string.Empty;

        /// <summary>
        /// Each Update hook gets the raw protobuf payload and the caller's groupId (0 by default);
        /// the body is empty until a subclass overrides it.
        /// </summary>
        protected virtual void UpdateGifts(byte[] data, int groupId = 0)
        {
        }

        protected virtual void UpdateProgress(byte[] data, int groupId = 0)
        {
        }

        protected virtual void UpdatePruchase(byte[] data, int groupId = 0)
        {
        }

        protected virtual void UpdateMission(byte[] data, int groupId = 0)
        {
        }

        /// <summary>
        /// No case in DistributeProto leads here, so this hook runs only if a subclass calls it
        /// itself.
        /// </summary>
        protected virtual void UpdateUnionValue(byte[] data, int groupId = 0)
        {
        }

        protected virtual void UpdateChallenge(byte[] data, int groupId = 0)
        {
        }
        
        protected virtual void UpdateSign(byte[] data, int groupId = 0)
        {
        }

        protected virtual void UpdateDropItems(byte[] data, int groupId = 0)
        {
        }

        protected virtual void UpdateLottery(byte[] data, int groupId = 0)
        {
        }
        
        protected virtual void UpdateDispatch(byte[] data, int groupId = 0)
        {
        }
        
        protected virtual void UpdateFriendShare(byte[] data, int groupId = 0)
        {
        }

        protected virtual void UpdateSurvey(byte[] data, int groupId = 0)
        {
        }


        //不同模块处理不同协议
        public void DistributeProto(int protoId, byte[] data, int groupId = 0)
        {
            // An id that matches no case runs no hook but still reaches the refresh calls below.
            switch ((MsgGameComponent.MsgId) protoId)
            {
                case MsgGameComponent.MsgId.GiftBoxLoad:
                    UpdateGifts(data, groupId);
                    break;
                case MsgGameComponent.MsgId.ProgressLoad:
                    UpdateProgress(data, groupId);
                    break;
                case MsgGameComponent.MsgId.PurchaseLoad:
                    UpdatePruchase(data, groupId);
                    break;
                case MsgGameComponent.MsgId.MisstionLoad:
                    UpdateMission(data, groupId);
                    break;
                    
                case MsgGameComponent.MsgId.ChallengeLoad:
                    UpdateChallenge(data, groupId);
                    break;
                    
                   
                case MsgGameComponent.MsgId.SignLoad:
                    UpdateSign(data, groupId);
                    break;
                
                // TransferLoad payloads are routed to UpdateLottery.
                case MsgGameComponent.MsgId.TransferLoad:
                    UpdateLottery(data, groupId);
                    break;
                    
                case MsgGameComponent.MsgId.DropLoad:
                    UpdateDropItems(data, groupId);
                    break;
                    
                case MsgGameComponent.MsgId.DispatchLoad:
                    UpdateDispatch(data, groupId);
                    break;
                    
                case MsgGameComponent.MsgId.FriendShareLoad:
                    UpdateFriendShare(data, groupId);
                    break;
                    
                case MsgGameComponent.MsgId.SurveyLoad:
                    UpdateSurvey(data, groupId);
                    break;
            }

            // Runs after every dispatch, matched or not, so listeners see the state after the hook
            // has applied the payload.
            this.Refresh();
            // The ?. skips the head-panel refresh when GetPanel returns null.
            GameUi.Instance.GetPanel<PageHead>()?.RefreshActivity();
        }

        public virtual void InitData()
        {
            // Reads from Data, so Data must be assigned before this overload is called.
            EntryIcon = Data.EntryIcon;
        }
        
        public virtual void InitData(int module, int activityId)
        {
            ModuleId = module;
            ActivityId = activityId;
        }

        /// <summary>
        /// The base version only records the load time; oData and activityId are left to overrides.
        /// </summary>
        internal virtual void OnLoad(byte[] oData, int activityId)
        {
            // Overrides that do not call the base leave mLoadServerTime unset.
            mLoadServerTime = ActivityUtils.GetServerTime();
        }


        /// <summary>
        /// Default for activities with nothing to claim; subclasses override to report a count.
        /// </summary>
        public virtual int GetBonusCount()
        {
            return 0;
        }
    }
}
