/*
 * Adapts the AdColony rewarded-video SDK to IProviderImpl and raises its start, finish and reward
 * callbacks as this object's events. The SDK is configured once per process through a static flag,
 * so later instances skip configuration and report the first instance's debug text. Start and
 * finish are wired only between Activate and Deactivate. The reward callback stays subscribed from
 * construction onward.
 */
namespace Zenmetor.VideoAds.Internal
{
    using System;
    using Zenmetor.VideoAds.Providers;

    public class AdColonyProviderImpl : IProviderImpl
    {
        private class Logger : LoggerSingleton<Logger>
        {
            public Logger() : base()
            {
                SetLoggerName("Package.VideoAds.AdColonyProviderImpl");
            }
        }

        public event Action onStarted;
        public event Action onFinished;
        public event Action<uint> onReward;

        public string debugInfo {get { return _debugInfo; } }

        private static bool _adColonyInitialized;
        private static string _debugInfo = string.Empty;

        public AdColonyProviderImpl(string adColonyAppVersion, string adColonyAppId, string adColonyZoneId)
            : this(adColonyAppVersion, adColonyAppId, adColonyZoneId, null)
        {
        }

        public AdColonyProviderImpl(string adColonyAppVersion, string adColonyAppId, string adColonyZoneId, string userId)
        {
            // Only the first instance built subscribes AdColonyResultDelegate, so only that
            // instance raises onReward. A later instance's userId and IDs are ignored.
            if (!_adColonyInitialized)
            {
                if (userId != null)
                {
                    AdColony.SetCustomID(userId);
                }

                AdColony.Configure(adColonyAppVersion, adColonyAppId, new string[] { adColonyZoneId });
                AdColony.OnV4VCResult += AdColonyResultDelegate;

                // Save debug info for later.
                _debugInfo = "\nAdColony" +
                    "\nAppVersion:" + adColonyAppVersion +
                    "\nApplication Id:" + adColonyAppId +
                    "\nZone Id:" + adColonyZoneId +
                    (userId != null ? "\nUser Id:" + userId : string.Empty);
                _adColonyInitialized = true;
            }
        }

        public void Activate()
        {
            AdColony.OnVideoStarted += AdColonyVideoStarted;
            AdColony.OnVideoFinished += AdColonyVideoFinished;
        }

        public void Deactivate()
        {
            AdColony.OnVideoStarted -= AdColonyVideoStarted;
            AdColony.OnVideoFinished -= AdColonyVideoFinished;
        }

        public void Show()
        {

            // Does nothing when no reward video is ready.
            if (AdColony.IsV4VCAvailable())
            {
                AdColony.ShowV4VC(false);
            }

        }

        /// <summary>
        /// Reports unavailable when the reward amount is 0, even if a video is ready.
        /// </summary>
        public bool isAvailable { get { return AdColony.IsV4VCAvailable() && GetExpectedReward() != 0; } }

        public uint GetExpectedReward()
        {
            return (uint)AdColony.GetV4VCAmount();
        }

        private void AdColonyVideoStarted()
        {
            if (onStarted != null)
                onStarted();
        }

        private void AdColonyVideoFinished()
        {
            if (onFinished != null)
                onFinished();
        }

        private void AdColonyResultDelegate(bool success, string name, int amount)
        {
            // Unsuccessful results raise no reward.
            if (success && onReward != null)
                onReward((uint)amount);
        }
    }
}
