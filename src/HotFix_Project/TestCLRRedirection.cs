/*
 * RunTest writes one fixed message through UnityEngine.Debug.Log.
 */
using UnityEngine;

namespace HotFix_Project
{
    public class TestCLRRedirection
    {
        public static void RunTest()
        {
            UnityEngine.Debug.Log("看看这行的详细Log信息");
        }
    }
}
