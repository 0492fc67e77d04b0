/*
 * Tracks a daily sign-in group. Each table row holds a day number in LoginTime and a Signed flag,
 * and the group keeps the server's current day in CurDay. Loads and pushes set Signed on rows
 * whose day appears in the server's signed list. GetBonusCount reports whether the row for CurDay
 * is still unsigned. Sign checks the main window and then sends a sign request that carries no
 * day.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    public class ActivitySignCommonData : BaseActivityFunctionData
    {
        public TableActivitySignData.tData Data;
        public bool Signed = false;
    }

    public class ActivitySignCommon : BaseActivityFunction
    {
        public TableActivitySignMain.tData MainData;
        /// <summary>
        /// Set only by OnLoadData; pushes leave it unchanged.
        /// </summary>
        public int CurDay;
        public List<ActivitySignCommonData> Datas = new List<ActivitySignCommonData>();

        public override void Init(int moduleId, int activityId, int groupId = 0)
        {
            base.Init(moduleId, activityId, groupId);
            InitMainData();
            InitSignData();
        }

        private void InitMainData()
        {
            var signTable = Hf_ActivityManager.Instance.Tables.SignTables;
            TableActivitySignMain table = signTable.TableSignMain;
            if (table != null)
            {
                foreach (var item in table.mData)
                {
                    var val = item.Value;
                    if (val.ActivityID == ActivityId && val.ModuleID == ModuleId && val.GroupID == GroupId)
                    {
                        MainData = val;
                        break;
                    }
                }
            }
        }

        private void InitSignData()
        {
            var signTable = Hf_ActivityManager.Instance.Tables.SignTables;
            foreach (var item in signTable.TableSignData.mData)
            {
                var val = item.Value;
                if (val.ModuleID == ModuleId && val.ActivityID == ActivityId
                    && GroupId == val.GroupID)
                {
                    var data = new ActivitySignCommonData();
                    data.Data = val;
                    data.FType = ActivityFunctionType.Sign;
                    data.GroupId = val.GroupID;
                    Datas.Add(data);
                }
            }
        }

        /// <summary>
        /// The group is read from the message, not from groupId. Flags are only set here, never
        /// cleared.
        /// </summary>
        public override void SetDataFromServerPush(byte[] data, int groupId = 0)
        {
            var sc = GameNet.Deserialize<MsgGame_Update_Sign_PUSH>(data);
            if (sc == null) return;

            if (sc.oSign.uiGroupID == GroupId)
            {
                sc.oSign.vecSigned.ForEach(val =>
                {
                    var curData = Datas.Find(s => s.Data.LoginTime == val);
                    if (curData != null)
                    {
                        curData.Signed = true;
                    }
                });
                Refresh();
            }
        }

        public void Sign(int day, Action action = null, Action updateOtherUi = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);

                return;
            }

            MsgGame_Sign_CS cs = new MsgGame_Sign_CS();
            // No reply handler is given; action is passed as the request's completion callback.
            ActivityUtils.Request(cs, 32, ModuleId, ActivityId, GroupId, action, null);

            // Runs right after the request is sent, before any reply arrives.
            if (updateOtherUi != null)
            {
                updateOtherUi();
            }
        }

        internal void OnLoadData(List<MsgGame_Sign> vecSign)
        {
            vecSign.ForEach(val =>
            {
                if (val.uiGroupID == GroupId)
                {
                    // CurDay is set before Refresh so that refreshed views see the new day.
                    CurDay = (int)val.uiCurDay;
                    OnLoadData(val.vecSigned);
                    Refresh();
                }
            });
        }

        private void OnLoadData(List<uint> vecSigned)
        {
            vecSigned.ForEach(val =>
            {
                var curData = Datas.Find(s => s.Data.LoginTime == val);
                if (curData != null)
                {
                    curData.Signed = true;
                }
            });
        }

        public void Reset()
        {
        }

        public override int GetBonusCount()
        {
            int count = 0;
            Datas.ForEach(val =>
            {
                // Example: CurDay 3 with the day-3 row unsigned gives 1; once that row is signed,
                // the result is 0.
                if (val.Data.LoginTime == CurDay && !val.Signed)
                {
                    count++;
                }
            });
            return count;
        }

        /// <summary>
        /// The bounds are strict. A missing main row or missing times means always open.
        /// </summary>
        internal bool InTime()
        {
            if (MainData == null)
                return true;
            if (!string.IsNullOrEmpty(MainData.StartTime)
                && !string.IsNullOrEmpty(MainData.EndTime))
            {
                var start = ActivityUtils.ParseTime(MainData.StartTime);
                var end = ActivityUtils.ParseTime(MainData.EndTime);
                var now = ActivityUtils.GetServerTime();
                return now > start && now < end;
            }
            return true;
        }
    }
}
