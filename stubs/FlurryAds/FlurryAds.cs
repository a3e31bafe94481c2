// Stand-in for the Flurry ads SDK (not the SDK): the calls the video-ads package makes. It plays no
// video: a shown ad starts, finishes and rewards at once while one is set ready.
namespace FlurryAds
{
    public static class FlurryAds
    {
        public static int adsReady;
        static uint _rewardAmount;
        static bool _initialized;

        public static event System.Action<uint> onReward;
        public static event System.Action onStarted;
        public static event System.Action onFinished;

        public static void SetUserID(string id) { }

        public static void Init(string apiKey, string adSpaceName, uint rewardAmount)
        {
            _rewardAmount = rewardAmount;
            _initialized = true;
        }

        public static bool IsAvailable() => _initialized && adsReady > 0;

        public static void Show()
        {
            adsReady--;
            onStarted?.Invoke();
            onFinished?.Invoke();
            onReward?.Invoke(_rewardAmount);
        }
    }
}
