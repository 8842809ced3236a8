/*
 * Checks the helper code the game relies on: number formatting, colour parsing, depth-first child
 * lookup, the scaled-time timer list, HSV conversion and the tween components. Each test runs in
 * the booted scene from GameTest and moves time with Host.Wait or single frames of Host.FrameTime,
 * so every timing is counted in frames at 60 a second. Track is the shared sampler the tween test
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : GameTest
{
    /// <summary> Runs that long at 60 frames a second, reading the value after each frame. </summary>
    static List<float> Track(Func<float> read, float seconds)
    {
        List<float> values = new List<float>();
        // seconds × 60, rounded, is the frame count: 0.5 s gives 30 frames and 2 s gives 120. The
        // frame runs before each read, so values[i] is the state after i + 1 frames.
        for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
        {
            EngineHost.RunFrame(Host.FrameTime);
            values.Add(read());
        }
        return values;
    }

    [Fact]
    public void GutilFormatsNumbersReadsColoursAndFindsChildrenDepthFirst()
    {
        // Values below 1000 stay whole, thousands and millions get one decimal with K or M, and
        // 1e9 is expected to give an empty string.
        Assert.Equal(new[] { "0", "999", "1.5K", "2.5M", "" }, new[] { 0f, 999f, 1500f, 2500000f, 1e9f }.Select(n => Gutil.ConvertNum(n)));

        Assert.Equal(new Color(1, 128 / 255f, 0, 1).ToString(), Gutil.StringToColor("ff8000").ToString());
        // Bits above the low 24 are ignored, so a value with its top byte set reads like 0xff8000.
        Assert.Equal(Gutil.IntToColor(0xff8000).ToString(), Gutil.IntToColor(0x7fff8000).ToString());
        Assert.Equal(new Color().ToString(), Gutil.StringToColor("").ToString());
        // A '#' prefix throws instead of being skipped, so callers must pass the six hex digits
        // alone.
        Assert.Throws<FormatException>(() => Gutil.StringToColor("#ff8000"));

        GameObject root = new GameObject("x");
        GameObject a = new GameObject("a");
        GameObject inner = new GameObject("x");
        GameObject later = new GameObject("x");
        a.transform.SetParent(root.transform);
        inner.transform.SetParent(a.transform);
        // Two children of root share the name x: inner sits under a, and later sits directly under
        // root after a. The search goes down into a before it reaches later, so inner is found
        // first.
        later.transform.SetParent(root.transform);
        Assert.Same(inner, Gutil.FindChirdInParent("x", root.transform));
        // Only descendants are searched, never the node passed in, so a childless node yields null
        // even when its own name matches.
        Assert.Null(Gutil.FindChirdInParent("x", inner.transform));
    }

    [Fact]
    public void TimersFireOnceAfterTheirScaledTime()
    {
        List<string> fired = new List<string>();
        TimeUtil timers = Singleton.Instance.m_TimeUtil;
        timers.AddTimer(new TimerData(0.5f, () => fired.Add("a")));
        timers.AddTimer(new TimerData(0.5f, () => fired.Add("b")));
        timers.AddTimer(new TimerData(0.9f, () => fired.Add("c")));
        // At 0.45 s nothing is due. At 0.55 s both 0.5 s timers have fired, in the order they were
        // added, and c at 0.9 s has not.
        Host.Wait(0.45f);
        Assert.Empty(fired);
        Host.Wait(0.1f);
        Assert.Equal(new[] { "a", "b" }, fired);
        // With timeScale at 0, timer time stands still, so a full second of frames fires nothing.
        Time.timeScale = 0;
        Host.Wait(1);
        Assert.Equal(2, fired.Count);
        Time.timeScale = 1;
        Host.Wait(1);
        Assert.Equal(new[] { "a", "b", "c" }, fired);

        // A callback may drop every timer, its own included.
        timers.AddTimer(new TimerData(0.1f, () => { fired.Add("d"); timers.CancelTimerAll(); }));
        // e is due at 0.2 s, but d runs at 0.1 s and cancels every timer, so e never fires.
        timers.AddTimer(new TimerData(0.2f, () => fired.Add("e")));
        Host.Wait(0.5f);
        Assert.Equal(new[] { "a", "b", "c", "d" }, fired);

        DateTime now = new DateTime(2026, 3, 1, 12, 0, 0);
        Assert.Equal(90, TimeUtil.ExecDateDiff(now, now.AddSeconds(90)));
        Assert.Equal(90, TimeUtil.ExecDateDiff(now.AddSeconds(90), now));
    }

    [Fact]
    public void HsvRoundTripKeepsTheColourButNotItsAlpha()
    {
        foreach (string hex in new[] { "ff8000", "407faa", "ff00c0", "808080" })
        {
            Color colour = Gutil.StringToColor(hex);
            Color back = ColorHsv.HSVToRGB(ColorHsv.RGBToHSV(colour));
            Assert.True(Math.Abs(back.r - colour.r) + Math.Abs(back.g - colour.g) + Math.Abs(back.b - colour.b) < 1e-4f, hex + " came back " + back);
        }
        ColorHsv orange = ColorHsv.RGBToHSV(new Color(1, 0.5f, 0));
        // Orange (1, 0.5, 0) has a hue of 30°, stored as the fraction 30/360, with full saturation
        // and value.
        Assert.Equal(new[] { 30 / 360f, 1, 1 }, new[] { orange.H, orange.S, orange.V }, new Near(1e-6f));
        Assert.Equal(1, ColorHsv.HSVToRGB(ColorHsv.RGBToHSV(new Color(1, 0, 0, 0.5f))).a);
    }

    [Fact]
    public void TweensReachTheirEndsAndLoop()
    {
        // A ball's hit: out to end and back to begin, once.
        TweenScale punch = new GameObject("punch").AddComponent<TweenScale>();
        punch.end = Vector3.one * 1.3f;
        punch.costTime = 0.1f;
        EngineHost.RunFrame(Host.FrameTime);
        punch.Play();
        List<float> scales = Track(() => punch.transform.localScale.x, 0.5f);
        // Over 30 frames the 0.1 s punch goes 1 → 1.3 → 1 just once, and it lands exactly on both
        // ends.
        Assert.Equal(1.3f, scales.Max());
        Assert.Equal(1f, scales.Last());

        // The settings panel's slide calls its callback once when it ends.
        TweenPosition slide = new GameObject("slide").AddComponent<TweenPosition>();
        slide.end = new Vector3(100, 0);
        slide.costTime = 0.5f;
        int calls = 0;
        // The callback is counted over a full second, twice costTime, to show it runs once and not
        // on every frame.
        slide.Play(true, () => calls++);
        Track(() => 0, 1);
        Assert.Equal(1, calls);
        slide.IsLoop = true;
        slide.Play();

        TweenScale pulse = new GameObject("pulse").AddComponent<TweenScale>();
        pulse.end = Vector3.one * 2;
        pulse.IsLoop = true;
        pulse.costTime = 0.5f;
        pulse.Play();
        TweenRotation turn = new GameObject("turn").AddComponent<TweenRotation>();
        turn.end = new Vector3(0, 0, 90);
        turn.IsLoop = true;
        turn.costTime = 0.5f;
        // Both go begin to end in costTime and back, again and again.
        List<float> turns = new List<float>(), slides = new List<float>();
        List<float> pulses = Track(() => { turns.Add(turn.transform.localEulerAngles.z); slides.Add(slide.transform.localPosition.x); return pulse.transform.localScale.x; }, 2);
        // These indices are frames 30, 60, 90 and 120, the end of each 0.5 s half-cycle, so the
        // values alternate between end and begin.
        int[] halves = { 29, 59, 89, 119 };
        Assert.Equal(new[] { 2f, 1, 2, 1 }, halves.Select(i => pulses[i]), new Near(0.05f));
        // The wider tolerances allow for about one frame of travel near a turn: 90° over 30 frames
        // is 3° a frame, and 100 units is about 3.3 a frame.
        Assert.Equal(new[] { 90f, 0, 90, 0 }, halves.Select(i => turns[i]), new Near(3));
        Assert.Equal(new[] { 0f, 100, 0, 100 }, halves.Select(i => slides[i]), new Near(4));
    }

    class Near : IEqualityComparer<float>
    {
        readonly float tolerance;
        public Near(float tolerance) { this.tolerance = tolerance; }
        public bool Equals(float x, float y) { return Math.Abs(x - y) <= tolerance; }
        /// <summary>
        /// A constant hash leaves every comparison to Equals. Equality within a tolerance is not
        /// transitive, so no finer hash could agree with it.
        /// </summary>
        public int GetHashCode(float obj) { return 0; }
    }
}
