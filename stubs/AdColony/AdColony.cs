// Stand-in for the AdColony SDK (not the SDK): the V4VC zone calls the video-ads package makes. It
// plays no video: a shown ad starts, finishes and rewards at once while one is set ready.
public static class AdColony
{
    public static int adsReady;
    public static int rewardAmount;
    static bool _configured;

    public static event System.Action<bool, string, int> OnV4VCResult;
    public static event System.Action OnVideoStarted;
    public static event System.Action OnVideoFinished;

    public static void SetCustomID(string id) { }

    public static void Configure(string appVersion, string appId, string[] zoneIds) => _configured = true;

    public static bool IsV4VCAvailable() => _configured && adsReady > 0;

    public static int GetV4VCAmount() => rewardAmount;

    public static void ShowV4VC(bool popup)
    {
        adsReady--;
        OnVideoStarted?.Invoke();
        OnVideoFinished?.Invoke();
        OnV4VCResult?.Invoke(true, "zone", rewardAmount);
    }
}
