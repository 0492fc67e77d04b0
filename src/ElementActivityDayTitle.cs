/*
 * A day-title list item with a "gained" marker, a set of tag children and two title texts, all set
 * by the caller.
 */
using libx;
using ProtoMsg;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Listitem/Notice/ElementActivityDayTitle")]
    public class ElementActivityDayTitle : ListitemHandler
    {
        [UiBind("已领取")]
        private GameObject mGained;

        [UiBind("标签")]
        private GameObject mTag;

        [UiBind("标题 1")]
        private UIText mTitle1;

        [UiBind("标题 2")]
        private UIText mTitle2;

        public void SetGain(bool isGain)
        {
            mGained.SetActive(isGain);
        }

        public void SetTag(int i)
        {
            // Activates the child at index `i` and leaves the other tag children as they are, so
            // earlier calls stay visible.
            mTag.transform.GetChild(i).gameObject.SetActive(true);
        }

        public void SetTitle(string title)
        {
            // Both title texts get the same string.
            mTitle1.text = title;
            mTitle2.text = title;
        }
    }
}
