/*
 * Holds FlurryAds settings until Init builds a FlurryAdsProviderImpl from them. Each Init call
 * returns a new wrapper, but only the first wrapper ever built sets up the SDK.
 */
namespace Zenmetor.VideoAds.Providers
{
    using Zenmetor.VideoAds.Internal;

    public class FlurryAdsProvider : IProvider
    {
        private class Logger : LoggerSingleton<Logger>
        {
            public Logger() : base()
            {
                SetLoggerName("Package.VideoAds.FlurryAdsProvider");
            }
        }
        
        private string _apiKey;
        private string _adSpaceName;
        private string _userId;
        uint _rewardAmount;

        public FlurryAdsProvider(string apiKey, string adSpaceName, uint rewardAmount)
            : this(apiKey, adSpaceName, rewardAmount, null)
        {
        }

        public FlurryAdsProvider(string apiKey, string adSpaceName, uint rewardAmount, string userId)
        {
            _apiKey = apiKey;
            _adSpaceName = adSpaceName;
            _rewardAmount = rewardAmount;
            // userId may be null, in which case no user ID is sent to the SDK.
            _userId = userId;
        }

        public IProviderImpl Init()
        {
            return new FlurryAdsProviderImpl(_apiKey, _adSpaceName, _rewardAmount, _userId);
        }
    }
}
