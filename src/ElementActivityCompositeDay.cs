/*
 * An empty Unity behaviour whose `Start` and `Update` do nothing.
 */
using UnityEngine;

namespace HotFix_Project.Activity
{
    public class ElementActivityCompositeDay : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {

        }
    }
}
