/*
 * Holds the client state of a drop-item activity: configuration rows picked from the activity
 * tables plus a progress count reported by the server. Init must run first, since its base call
 * sets the module, activity and group ids that both table scans match on. Progress then arrives
 * either as a batch of load messages or as a single push. Only messages for this object's group
 * are taken, and a push also triggers Refresh.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    public class ActivityDropItemCommonData : BaseActivityFunctionData
    {
        public TableActivityConfigs.TableActivityDropItemReward.tData Data;
    }
    public class ActivityDropItemCommon : BaseActivityFunction
    {
        public TableActivityConfigs.TableActivityDropItemMain.tData MainData;
        /// <summary>
        /// Copied from the server's unsigned uiCount and cast to int; stays 0 until a load message
        /// or push for this group arrives.
        /// </summary>
        public int DropProgress = 0;
        public List<ActivityDropItemCommonData> Datas = new List<ActivityDropItemCommonData>();
        public override void Init(int module, int activityId, int group = 0)
        {
            base.Init(module, activityId, group);
            InitMainData();
            InitRewardData();
        }
        /// <summary>
        /// Stores at most one reward row, because the scan stops at the first row matching module,
        /// activity and group. Datas therefore holds zero or one entry after a single Init, and
        /// calling Init again appends another.
        /// </summary>
        private void InitRewardData()
        {
            var dropItemTable = Hf_ActivityManager.Instance.Tables.DropItemTables.mTableDropItemReward;
            if (dropItemTable != null)
            {
                foreach (var gItem in dropItemTable.mData)
                {
                    var data = gItem.Value;
                    if (data.ActivityID == this.ActivityId && data.ModuleID == this.ModuleId && data.GroupID == this.GroupId)
                    {
                        Datas.Add(new ActivityDropItemCommonData { Data = data });
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Leaves MainData null when no main row matches, so callers must allow for a null
        /// MainData.
        /// </summary>
        private void InitMainData()
        {
            var tableDropItemMain = Hf_ActivityManager.Instance.Tables.DropItemTables.mTableDropItemMain;
            if (tableDropItemMain != null)
            {
                foreach (var item in tableDropItemMain.mData)
                {
                    var main = item.Value;
                    if (main.ActivityID == this.ActivityId && main.ModuleID == this.ModuleId && main.GroupID == this.GroupId)
                    {
                        MainData = main;
                        break;
                    }
                }
            }
        }
        public void OnLoadData(List<MsgGame_DropItem> vecDropItem)
        {
            vecDropItem.ForEach(msg =>
            {
                if (msg.uiGroupID == GroupId)
                {
                    OnLoadData(msg);
                }
            });
        }
        private void OnLoadData(MsgGame_DropItem msg)
        {
            DropProgress = (int)msg.uiCount;
        }
        /// <summary>
        /// The base handler runs before the group check, so it sees every push; progress is updated
        /// and Refresh is called only when the message's group equals GroupId.
        /// </summary>
        public override void SetDataFromServerPush(byte[] data, int groupId = 0)
        {
            base.SetDataFromServerPush(data, groupId);
            var msg = GameNet.Deserialize<MsgGame_Update_DropItem_PUSH>(data);
            if (msg == null)
                return;
            if (msg.oDrop.uiGroupID == GroupId)
            {
                DropProgress = (int)msg.oDrop.uiCount;
                Refresh();
            }
        }
    }
}
