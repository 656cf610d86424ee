// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad service is not rebuilt; a video is
// always ready and showing it is only logged.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static int shows;

        public static bool IsReady()
        {
            Debug.Log("Unity Ads: video ready");
            return true;
        }

        public static void Show()
        {
            shows++;
            Debug.Log("Unity Ads: video shown");
        }
    }
}
