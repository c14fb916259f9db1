// Stands in for the Unity Ads service: no ad network here, so showing an ad writes a line to the
// log and counts it.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialized;

        /// <summary>How many ads were shown while the program runs.</summary>
        public static int Shown { get; private set; }

        public static void Initialize(string gameId)
        {
            initialized = true;
            Debug.Log("Ads initialised: " + gameId);
        }

        public static bool IsReady() { return initialized; }

        public static void Show()
        {
            Shown++;
            Debug.Log("Ad shown");
        }
    }
}
