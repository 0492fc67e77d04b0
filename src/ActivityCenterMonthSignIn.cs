/*
 * Models one day of a monthly sign-in and works out, from server time and the day's YTD date,
 * whether that day can be claimed now. The phase and day are cached and recomputed at most once
 * per server day, on any read of day or TimePhase.
 */
using System;

namespace HotFix_Project.Activity {
    public class ActivityCenterMonthSignIn {
        public TableMonthSignInPrice.tData Price;
        public TableMonthSignIn.tData Data;
        public bool IsGained;

        public event Action OnRefresh;

        public bool IsVipOrSvip;

        /// <summary>
        /// Starts at DateTime.MinValue so that the first read falls on a different day and
        /// computes.
        /// </summary>
        DateTime mLastRefreshTime = DateTime.MinValue;
        TimePhase mTimePhase = TimePhase.Unopen;
        int mDay = 0;

        public int day {
            get {
                RefreshData();
                return mDay;
            }
        }

        public bool today {
            get {
                return TimePhase == TimePhase.Performable;
            }
        }

        public TimePhase TimePhase {
            get {
                RefreshData();
                return mTimePhase;
            }
        }

        public void Init() {
            RefreshData();
        }

        void RefreshData() {
            var serverTime = ActivityUtils.GetServerTime();
            if (ActivityUtils.DayDiff(serverTime, mLastRefreshTime) != 0) {
                var ytd = ActivityUtils.ParseYyyymmdd(Data.YTD);
                var diff = ActivityUtils.DayDiff(serverTime, ytd);
                mDay = ytd.Day;
                // A positive difference leaves the phase unchanged, which is Unopen unless an
                // earlier refresh set it.
                if (diff == 0) {
                    mTimePhase = TimePhase.Performable;
                } else if (diff < 0) {
                    mTimePhase = TimePhase.Expired;
                }
                mLastRefreshTime = serverTime;
            }
        }

        public void Refresh() {
            if (OnRefresh != null) {
                OnRefresh();
            }
        }

        public bool HasBonus() {
            return TimePhase.Performable == TimePhase && !IsGained;
        }
    }
}
