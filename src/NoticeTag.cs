/*
 * A notice tag list item that can turn on one of its child nodes by index. It never hides any
 * nodes.
 */
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Listitem/Notice/NoticeTag")]
    public class NoticeTag : ListitemHandler
    {
        public void ShowChild(int index)
        {
            var child = gameObject.transform.GetChild(index);
            if (null != child)
            {
                child.gameObject.SetActive(true);
            }
        }
    }
}
