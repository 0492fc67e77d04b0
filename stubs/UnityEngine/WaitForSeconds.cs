// Stand-in for the Unity engine: a coroutine's pause, measured on the client's clock (ClientHost).
namespace UnityEngine
{
    public class WaitForSeconds
    {
        public readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }
}
