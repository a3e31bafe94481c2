/*
 * Tests VideoAds over its providers. The constructor uses reflection to reset every writable
 * static field of VideoAds, the provider implementations, AdColony and FlurryAds, because static
 * state otherwise carries from one test to the next. It then records onStarted, onFinished and
 * onReward into _seen in the order they fire. By default, Init uses an AdColony provider followed
 * by a FlurryAds provider. Tests set adsReady and rewardAmount before calling Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using Zenmetor.VideoAds;
using Zenmetor.VideoAds.Internal;
using Zenmetor.VideoAds.Providers;

public class VideoAdsTests : GameTest
{
    readonly List<string> _seen = new List<string>();

    public VideoAdsTests()
    {
        // Constant and readonly fields are skipped, as reflection cannot set them.
        foreach (var type in new[] { typeof(VideoAds), typeof(AdColonyProviderImpl), typeof(FlurryAdsProviderImpl), typeof(AdColony), typeof(FlurryAds.FlurryAds) })
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        VideoAds.onStarted += () => _seen.Add("started");
        VideoAds.onFinished += () => _seen.Add("finished");
        VideoAds.onReward += amount => _seen.Add("reward " + amount);
    }

    static void Init(params IProvider[] providers)
    {
        VideoAds.Init(providers.Length > 0 ? providers : new IProvider[] { new AdColonyProvider("1.0", "app", "zone1"), new FlurryAdsProvider("key", "space", 10) });
    }

    [Fact]
    public void TheFirstProviderWithAnAdPlaysItAndRewards()
    {
        AdColony.adsReady = 1;
        AdColony.rewardAmount = 25;
        FlurryAds.FlurryAds.adsReady = 1;
        Init();
        Assert.True(VideoAds.isAvailable);
        Assert.Equal(25u, VideoAds.GetExpectedReward());
        VideoAds.Show();
        Assert.Equal(new[] { "started", "finished", "reward 25" }, _seen);
        // The first provider that has an ad plays it, so its adsReady drops to 0 while FlurryAds
        // keeps its 1.
        Assert.Equal(0, AdColony.adsReady);
        Assert.Equal(1, FlurryAds.FlurryAds.adsReady);
    }

    [Fact]
    public void WithoutAnAdTheNextProviderIsUsedAndWithNoneNothingPlays()
    {
        FlurryAds.FlurryAds.adsReady = 1;
        Init();
        // AdColony has no ad, so FlurryAds plays. The expected reward reads 1, but the reward
        // event reports 10, the amount given to FlurryAdsProvider.
        Assert.Equal(1u, VideoAds.GetExpectedReward());
        VideoAds.Show();
        Assert.Equal(new[] { "started", "finished", "reward 10" }, _seen);

        Assert.False(VideoAds.isAvailable);
        Assert.Equal(0u, VideoAds.GetExpectedReward());
        VideoAds.Show();
        // No ad is left, so Show raises no events and _seen stays at three entries.
        Assert.Equal(3, _seen.Count);
    }

    [Fact]
    public void ZeroRewardIsUnavailableLateRewardsArriveAndOnlyTheFirstImplConfigures()
    {
        AdColony.adsReady = 1;
        FlurryAds.FlurryAds.adsReady = 1;
        Init(new AdColonyProvider("1.0", "app", "zone1"), new AdColonyProvider("2.0", "app", "zone2"), new FlurryAdsProvider("key", "space", 10));
        // AdColony has an ad but a reward of 0, so it counts as unavailable and FlurryAds supplies
        // the expected reward.
        Assert.Equal(1u, VideoAds.GetExpectedReward());
        // Only the first AdColony implementation is configured, so zone1 appears twice in
        // debugInfo and zone2 never appears.
        Assert.Equal(2, VideoAds.debugInfo.Split("zone1").Length - 1);
        Assert.DoesNotContain("zone2", VideoAds.debugInfo);

        FlurryAds.FlurryAds.adsReady = 0;
        AdColony.rewardAmount = 5;
        Assert.Equal(5u, VideoAds.GetExpectedReward());
        FlurryAds.FlurryAds.adsReady = 1;
        FlurryAds.FlurryAds.Show();
        // A reward raised directly by FlurryAds, without VideoAds.Show, still reaches onReward,
        // with no started or finished events.
        Assert.Equal(new[] { "reward 10" }, _seen);
    }
}
