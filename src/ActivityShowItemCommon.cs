/*
 * Base tile for one reward item: it sets an optional background and a count, and hides the count
 * and its parent node when the count is 0.
 */
using UnityEngine;

namespace HotFix_Project.Activity
{
    public abstract class ActivityShowItemCommon : ListitemHandler
    {
        [UiBind("背景")] protected UIImage mBg;
        [UiBind("物品数量")] protected UIText mCount;
        
        public virtual void InitData(int propId, int num = 0, string bgUrl = "",bool playchangeani = false)
        {
            // An empty bgUrl keeps whatever background the prefab already has.
            if (!string.IsNullOrEmpty(bgUrl))
            {
                mBg.UISet(bgUrl,"AD");    
            }
            mCount.gameObject.SetActive(num != 0);
            mCount.transform.parent.gameObject.SetActive(num != 0);
            mCount.text = num;
        }
    }
}
