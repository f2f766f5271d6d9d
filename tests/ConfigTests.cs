/*
 * Checks reading of the config. Key case is ignored, comments and trailing commas are accepted,
 * the file may sit in nested folders, and a missing, broken or null file gives the defaults.
 */
using Xunit;

namespace ColonyTweaks.Tests;

public class ConfigTests : Host
{
    [Fact]
    public void FileAnywhereUnderGameDataIsReadAtBuildStart()
    {
        Start("""
            { // hand-edited
              "tileshifts": [ { "LEVELLAYOUT": 7, "offsety": 2.5, }, ],
              "showWalls": true, /* debug */
            }
            """, "x/y/z");
        Assert.Equal(2.5f, Assert.Single(Plugin.Cfg.TileShifts).OffsetY);
        Assert.True(Plugin.Cfg.ShowWalls);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("{ \"Walls\": [ {")]
    [InlineData("null")]
    public void MissingOrBrokenFileGivesDefaults(string? json)
    {
        Start("{ \"ShowWalls\": true, \"SameAreaAggro\": false }");
        // The first Start sets values that differ from the defaults, so this one shows they are
        // reset rather than kept.
        Start(json);
        Assert.False(Plugin.Cfg.ShowWalls);
        Assert.True(Plugin.Cfg.SameAreaAggro);
        Assert.Equal(0.3f, Plugin.Cfg.AggroCheckInterval);
        Assert.Empty(Plugin.Cfg.Walls);
    }
}
