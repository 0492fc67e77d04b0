/*
 * Describes one purchasable activity goods entry and answers whether it can be bought now: whether
 * its ownership requirement is met, whether its purchase limit is used up, and whether its time
 * window is open.
 */
using System;
using ProtoMsg;
namespace HotFix_Project.Activity
{
    public class ActivityGiftCommonData : BaseActivityFunctionData
    {
        /// <summary>
        /// Values of the row's LimitType; any value not listed here counts as no requirement.
        /// </summary>
        enum LimitType
        {
            None = 0,
            HaveGundam=1,
            HavePoliter=2,
        }

        public TableActivityGoodsData.tData Data;
        public uint GainedCount;
        // 是否满足购买条件
        public bool MeetRequirement
        {
            get
            {
                // A missing row means no requirement.
                if (Data == null)
                    return true;
                LimitType limitType = (LimitType)Data.LimitType;
                if (limitType == LimitType.None)
                    return true;
                else if (limitType == LimitType.HaveGundam)
                {
                    return PlayerManager.Instance.ExistGundam(Data.LimitValue);
                }
                else if (limitType == LimitType.HavePoliter)
                {
                    return PilotManager.Instance.ExistPilot(Data.LimitValue);
                }
                else
                {
                    return true;
                }
                
            }
        }

        /// <summary>
        /// A Limit of 0 means unlimited; with Limit 3, a GainedCount of 3 is sold out.
        /// </summary>
        public bool SoldOut
        {
            get
            {
                if (Data.Limit == 0)
                    return false;
                return GainedCount >= Data.Limit;
            }
        }

        /// <summary>
        /// Open when either time is unset; otherwise ActivityUtils.InBetween decides against the
        /// server time.
        /// </summary>
        public bool InTime
        {
            get
            {
                if (!string.IsNullOrEmpty(Data.StartTime) && !string.IsNullOrEmpty(Data.EndTime))
                {
                    DateTime startTime = ActivityUtils.ParseTime(Data.StartTime);
                    DateTime endTime = ActivityUtils.ParseTime(Data.EndTime);
                    return ActivityUtils.InBetween(startTime, endTime, ActivityUtils.GetServerTime());
                }
                return true;
            }
        }
    }
}
