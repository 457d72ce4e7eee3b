// Stand-in for the Together ad SDK (TGSDK): answers at once; ads are always ready after preload and are watched to the end.
using System;

namespace Together
{
    public static class TGSDK
    {
        public static Action<string> SDKInitFinishedCallback;
        public static Action<string> PreloadAdSuccessCallback;
        public static Action<string> PreloadAdFailedCallback;
        public static Action<string> CPAdLoadedCallback;
        public static Action<string> VideoAdLoadedCallback;
        public static Action<string> AdShowSuccessCallback;
        public static Action<string> AdShowFailedCallback;
        public static Action<string> AdCompleteCallback;
        public static Action<string> AdCloseCallback;
        public static Action<string> AdClickCallback;
        public static Action<string> AdRewardSuccessCallback;
        public static Action<string> AdRewardFailedCallback;

        private static bool mPreloaded;

        public static void Initialize(string appKey)
        {
            SDKInitFinishedCallback?.Invoke(string.Empty);
        }

        public static void PreloadAd()
        {
            mPreloaded = true;
            // No scenes are configured for the stand-in: the scene list is empty.
            PreloadAdSuccessCallback?.Invoke(string.Empty);
        }

        public static bool CouldShowAd(string scene)
        {
            return mPreloaded;
        }

        public static void ShowAd(string scene)
        {
            AdShowSuccessCallback?.Invoke(scene);
            AdCompleteCallback?.Invoke(scene);
            AdRewardSuccessCallback?.Invoke(scene);
            AdCloseCallback?.Invoke(scene);
        }

        /// <summary>
        /// These three getters always return def and ignore scene and key, whereas the real SDK
        /// reads the parameter configured for the scene.
        /// </summary>
        public static int GetIntParameterFromAdScene(string scene, string key, int def)
        {
            return def;
        }

        public static float GetFloatParameterFromAdScene(string scene, string key, float def)
        {
            return def;
        }

        public static string GetStringParameterFromAdScene(string scene, string key, string def)
        {
            return def;
        }

        public static string GetCPImagePath(string scene)
        {
            return null;
        }

        public static void ShowCPView(string scene)
        {
        }

        public static void ReportCPClose(string scene)
        {
        }
    }
}
