/*
 * Wraps the FlurryAds SDK behind IProviderImpl and relays its start, finish and reward callbacks
 * as this object's events. A static flag makes the first instance initialise the SDK and hook
 * rewards. Later instances skip that and report the first one's debug text. Start and finish
 * handlers are attached only between Activate and Deactivate. Rewards stay wired from construction
 * onward.
 */
namespace Zenmetor.VideoAds.Internal
{
    using System;
    using Zenmetor.VideoAds.Providers;

    public class FlurryAdsProviderImpl : IProviderImpl
    {
        private class Logger : LoggerSingleton<Logger>
        {
            public Logger() : base()
            {
                SetLoggerName("Package.VideoAds.FlurryAdsProviderImpl");
            }
        }

        public event Action onStarted;
        public event Action onFinished;
        public event Action<uint> onReward;

        public string debugInfo { get { return _debugInfo; } }

        private static bool _flurryAdsInitialized;
        private static string _debugInfo = string.Empty;

        public FlurryAdsProviderImpl(string apiKey, string adSpaceName, uint rewardAmount) 
            : this(apiKey, adSpaceName, rewardAmount, null)
        {
        }

        public FlurryAdsProviderImpl(string apiKey, string adSpaceName, uint rewardAmount, string userId)
        {
            // A later instance's apiKey, adSpaceName, rewardAmount and userId are never sent to
            // the SDK, and rewards are raised only on the first instance.
            if (!_flurryAdsInitialized)
            {
                if (userId != null)
                {
                    FlurryAds.FlurryAds.SetUserID(userId);
                }

                // rewardAmount is handed to the SDK here; GetExpectedReward does not read it.
                FlurryAds.FlurryAds.Init(apiKey, adSpaceName, rewardAmount);
                FlurryAds.FlurryAds.onReward += ResultDelegate;

                // Save debug info for later.
                _debugInfo = "\nFlurryAds\nApiKey:" + apiKey +
                    "\nAdSpaceName:" + adSpaceName +
                    "\nReward amount:" + rewardAmount + 
                    (userId != null ? "\nUser Id:" + userId : string.Empty);
                _flurryAdsInitialized = true;
            }
        }

        public void Activate()
        {
            FlurryAds.FlurryAds.onStarted += FlurryAdsStarted;
            FlurryAds.FlurryAds.onFinished += FlurryAdsFinished;
        }

        public void Deactivate()
        {
            FlurryAds.FlurryAds.onStarted -= FlurryAdsStarted;
            FlurryAds.FlurryAds.onFinished -= FlurryAdsFinished;

        }

        public void Show()
        {
            if (FlurryAds.FlurryAds.IsAvailable())
            {
                FlurryAds.FlurryAds.Show();
            }
        }

        public bool isAvailable { get { return FlurryAds.FlurryAds.IsAvailable(); } }

        public uint GetExpectedReward()
        {
            // Always 1, whatever rewardAmount the constructor received.
            return 1;
        }

        private void FlurryAdsStarted()
        {
            if (onStarted != null)
                onStarted();
        }

        private void FlurryAdsFinished()
        {
            if (onFinished != null)
                onFinished();
        }

        private void ResultDelegate(uint amount)
        {
            // There is no success flag, so every SDK reward callback is forwarded with its amount.
            if (onReward != null)
                onReward(amount);
        }
    }
}
