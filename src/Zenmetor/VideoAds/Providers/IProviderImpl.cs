namespace Zenmetor.VideoAds.Providers
{
    using System;

    /// <summary>
    /// One ads SDK behind VideoAds. Started and finished are passed on between Activate and
    /// Deactivate.
    /// </summary>
    public interface IProviderImpl
    {
        event Action onStarted;
        event Action onFinished;
        event Action<uint> onReward;

        string debugInfo { get; }
        bool isAvailable { get; }

        void Activate();
        void Deactivate();
        void Show();
        uint GetExpectedReward();
    }
}
