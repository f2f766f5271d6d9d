/*
 * Checks tile shifts. A placed zone root is raised by the OffsetY of every enabled entry whose
 * layout, dimension, layer and local index all match. X and Z never change.
 */
using LevelGeneration;
using UnityEngine;
using Xunit;

namespace ColonyTweaks.Tests;

public class TileShiftTests : Host
{
    // Places zone (dimension 1, layer 2, local index 3) at (5, 1, 7) under the given entries.
    static Vector3 Place(string entries)
    {
        Start($$"""{ "TileShifts": [ {{entries}} ] }""");
        var zone = new LG_Zone { DimensionIndex = 1, Layer = new LG_Layer { m_type = 2 }, LocalIndex = 3 };
        return LG_LevelBuilder.PlaceRoot(zone, new Vector3(5f, 1f, 7f)).transform.position;
    }

    static string Entry(uint layout, int dimension, int layer, int index, float offset, bool enabled = true) =>
        $$"""{ "Enabled": {{(enabled ? "true" : "false")}}, "LevelLayout": {{layout}}, "Dimension": {{dimension}}, "Layer": {{layer}}, "LocalIndex": {{index}}, "OffsetY": {{offset}} }""";

    [Fact]
    public void MatchingEntriesStackOnYOnly() =>
        Assert.Equal(new Vector3(5f, 4.5f, 7f), Place(Entry(7, 1, 2, 3, 2f) + "," + Entry(7, 1, 2, 3, 1.5f)));

    [Theory]
    [InlineData(8u, 1, 2, 3, true)]
    [InlineData(7u, 0, 2, 3, true)]
    [InlineData(7u, 1, 0, 3, true)]
    [InlineData(7u, 1, 2, 0, true)]
    [InlineData(7u, 1, 2, 3, false)]
    public void EntryThatDiffersOrIsDisabledLeavesTheZone(uint layout, int dimension, int layer, int index, bool enabled) =>
        Assert.Equal(new Vector3(5f, 1f, 7f), Place(Entry(layout, dimension, layer, index, 2f, enabled)));
}
