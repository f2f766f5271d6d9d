/*
 * Checks the watermark. WatermarkText replaces the text, HideWatermark hides the object even when
 * text is given, and whitespace-only text leaves the game's own text showing.
 */
using UnityEngine;
using Xunit;

namespace ColonyTweaks.Tests;

public class WatermarkTests : Host
{
    static PUI_Watermark Update(string json)
    {
        Start(json);
        var w = new GameObject("Watermark").AddComponent<PUI_Watermark>();
        w.UpdateWatermark();
        return w;
    }

    [Fact]
    public void ReplacedHiddenOrLeftAsTheGameWrites()
    {
        Assert.Equal("modded", Update("""{ "WatermarkText": "modded" }""").Text);
        var hidden = Update("""{ "HideWatermark": true, "WatermarkText": "modded" }""");
        Assert.False(hidden.gameObject.activeSelf);
        var plain = Update("""{ "WatermarkText": " " }""");
        Assert.True(plain.gameObject.activeSelf);
        Assert.Equal("game build", plain.Text);
    }
}
