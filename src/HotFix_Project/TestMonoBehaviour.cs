/*
 * Attaches SomeMonoBehaviour2 to a given GameObject. RunTest2 then reads the component back, logs
 * it and calls its Test2 method.
 */
using UnityEngine;

namespace HotFix_Project
{
    internal class SomeMonoBehaviour2 : MonoBehaviour
    {
        public GameObject TargetGO;
        public Texture2D Texture;

        public void Test2()
        {
            UnityEngine.Debug.Log("!!! SomeMonoBehaviour2.Test2");
        }
    }

    public class TestMonoBehaviour
    {
        public static void RunTest(GameObject go)
        {
            go.AddComponent<SomeMonoBehaviour2>();
        }

        public static void RunTest2(GameObject go)
        {
            go.AddComponent<SomeMonoBehaviour2>();

            // GetComponent returns the first SomeMonoBehaviour2 on the object, which is an earlier
            // copy if one was already attached.
            var mb = go.GetComponent<SomeMonoBehaviour2>();

            UnityEngine.Debug.Log("!!!TestMonoBehaviour.RunTest2 mb= " + mb);

            mb.Test2();
        }
    }
}
