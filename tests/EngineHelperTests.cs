/*
 * Tests three engine helpers outside any mission. LightProbeSampler blends spherical-harmonic
 * probe coefficients at a point and then shades normals with the result. AudioSourcePresetData
 * captures settings from one AudioSource and applies them to another. PeriodicTrigger calls its
 * action on a schedule that widens each time.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zenmetor.VideoAds.Internal;

public class EngineHelperTests : GameTest
{
    static float[] Probe(float[] constant, float[] linearX = null, float[] squareZX = null)
    {
        // There are 27 floats, nine terms of three colour channels each. Index ch holds the
        // constant term, 9+ch the linear x term and 21+ch the squareZX term; every other term
        // stays 0.
        var c = new float[27];
        for (int ch = 0; ch < 3; ch++)
        {
            c[ch] = constant[ch];
            c[9 + ch] = linearX == null ? 0 : linearX[ch];
            c[21 + ch] = squareZX == null ? 0 : squareZX[ch];
        }
        return c;
    }

    [Fact]
    public void LightProbeShadesEvenLightTheSameForEveryNormalAndDirectionalLightBySide()
    {
        LightmapSettings.lightProbes = new LightProbes
        {
            positions = new[] { Vector3.zero, new Vector3(10, 0, 0) },
            coefficients = Probe(new[] { 1f, 0.5f, 0.25f }).Concat(Probe(new[] { 1f, 0.5f, 0.25f })).ToArray(),
        };
        // Both probes have the same constant terms, so the blend at x = 3 is that same constant,
        // and normals facing up and sideways shade alike.
        LightProbeSampler.InterpolateSH(new Vector3(3, 0, 0), null);
        var up = LightProbeSampler.ShadeSH(Vector3.up);
        var side = LightProbeSampler.ShadeSH(new Vector3(0, 0, -1));
        Assert.True(up.r > 0.2f && up.g > 0.1f && up.b > 0.05f);
        Assert.Equal(up.r, side.r, 4);
        Assert.Equal(up.b, side.b, 4);

        var half = new[] { 0.5f, 0.5f, 0.5f };
        // A single probe with linear x and squareZX terms makes +x and -x shade differently, and
        // likewise the two diagonals in the xz plane.
        LightmapSettings.lightProbes = new LightProbes { positions = new[] { Vector3.zero }, coefficients = Probe(new[] { 1f, 1f, 1f }, half, half) };
        LightProbeSampler.InterpolateSH(Vector3.zero, null);
        Assert.NotEqual(LightProbeSampler.ShadeSH(Vector3.right).r, LightProbeSampler.ShadeSH(-Vector3.right).r, 3);
        Assert.NotEqual(LightProbeSampler.ShadeSH(new Vector3(1, 0, 1).normalized).r, LightProbeSampler.ShadeSH(new Vector3(1, 0, -1).normalized).r, 3);
    }

    [Fact]
    public void AudioPresetCarriesTheSevenPropertiesButNotTheSound()
    {
        var go = new GameObject();
        var from = go.AddComponent<AudioSource>();
        from.dopplerLevel = 0.3f; from.rolloffMode = AudioRolloffMode.Custom; from.minDistance = 2; from.maxDistance = 40;
        from.pitch = 1.5f; from.panLevel = 0.7f; from.priority = 12;
        var preset = new AudioSourcePresetData { sound = "explosion" };
        preset.Capture(from);
        var to = new GameObject().AddComponent<AudioSource>();
        // Capture copies seven settings, and Apply writes them to the new source. The preset's
        // sound field is left as it was set.
        preset.Apply(to);
        Assert.Equal((0.3f, AudioRolloffMode.Custom, 2f, 40f, 1.5f, 0.7f, 12), (to.dopplerLevel, to.rolloffMode, to.minDistance, to.maxDistance, to.pitch, to.panLevel, to.priority));
        Assert.Equal("explosion", preset.sound);
    }

    [Fact]
    public void PeriodicTriggerBacksOffAndRestartsAtOnce()
    {
        var trigger = new GameObject().AddComponent<PeriodicTrigger>();
        var frames = new System.Collections.Generic.List<int>();
        int frame = 0;
        trigger.triggerAction += () => frames.Add(frame);
        trigger.StartTriggering();
        // Frames count from 1. The trigger fires on frame 1, then 200 frames later at 201, then
        // 2600 frames later at 2801, so each wait is longer than the last.
        for (frame = 1; frame <= 3000; frame++)
            Engine.Step();
        Assert.Equal(new[] { 1, 201, 2801 }, frames);

        trigger.StopTriggering();
        for (; frame <= 7000; frame++)
            Engine.Step();
        // After StopTriggering, 4000 more frames bring no call. StartTriggering then fires on the
        // very next step.
        Assert.Equal(3, frames.Count);

        trigger.StartTriggering();
        Engine.Step();
        Assert.Equal(4, frames.Count);
    }
}
