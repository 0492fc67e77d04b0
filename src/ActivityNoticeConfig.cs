/*
 * Plain data holder for one activity notice row: its schedule (time rule, time windows, date), the
 * banner's style and duration, notice and tag kinds, and popup text.
 */
using System;
using UnityEngine;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// Holds no logic, so any parsing of Time or Date into usable windows must happen wherever this
    /// row is read.
    /// </summary>
    public class ActivityNoticeConfig
    {
        public int ID;                                               // 唯一ID
        public int TimeRule;                                    // 时间,0一周7天，1一个月
        public string Time;                                         // 时间，多个时间用|隔开   (格式为 10:00 - 13:30)
        public string Date;                                         // 日期
        public int Type;                                              // 横幅类型
        public int Duration;                                      // 横幅持续时长
        public int NoticeType;                                // 公告类型
        public string Banner;                                    // 横幅(海报播放样式，即横幅)
        public string TabName;                              // 标签名(可用于TabImage)
        public int TagType;                                        // 标签类型
        public string Content;                                    // 内容(弹窗内容)
    }
}
