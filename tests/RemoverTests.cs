/*
 * Checks hiding objects at build done. Near each entry's position, an object whose name contains
 * NameContains (case ignored) is hidden. It is found within five parents of a collider, or
 * UpLevels above the match, capped at the root. A blank filter hides the collider's own object,
 * and an entry that matches nothing logs a warning.
 */
using System.Text.RegularExpressions;
using GTFO.API;
using UnityEngine;
using Xunit;

namespace ColonyTweaks.Tests;

public class RemoverTests : Host
{
    // root, then the given number of empty containers, then a leaf with two colliders; gives
    // the root and the leaf's parent.
    (GameObject root, GameObject last) Chain(string root, float x, int containers, string leaf = "leaf")
    {
        var at = new Vector3(x, 0f, 0f);
        var r = Make(root, at);
        var t = r.transform;
        for (int i = 0; i < containers; i++) t = Make("part", at, t).transform;
        Make(leaf, at, t, Vector3.one).AddComponent<BoxCollider>();
        return (r, t.gameObject);
    }

    static void Build(string entries)
    {
        Start($$"""{ "RemoveObjects": [ {{entries}} ] }""");
        LevelAPI.RaiseBuildDone();
    }

    [Fact]
    public void HidesAMatchWithinFiveParentsOnce()
    {
        // In the chain with four containers the root is the leaf's fifth parent and is hidden.
        // With five containers the root is the sixth parent and stays active, so the log names
        // Mine_Group once.
        var five = Chain("Mine_Group", 0f, 4);
        var six = Chain("Mine_Group", 10f, 5);
        Build("""{ "LevelLayout": 7, "NameContains": "MINE" }, { "LevelLayout": 7, "Position": { "x": 10 }, "NameContains": "mine" }""");
        Assert.False(five.root.activeSelf);
        Assert.True(six.last.activeInHierarchy);
        Assert.Single(Regex.Matches(Log, "'Mine_Group'"));
    }

    [Fact]
    public void UpLevelsClimbsToTheRootAtMostAndABlankFilterHidesTheColliderItself()
    {
        // UpLevels 1 hides only the container above crate. UpLevels 9 on a chain with no
        // containers stops at Hall, the root. The blank entry at x 40 hides leaf, not Holder.
        var one = Chain("Room", 20f, 1, "crate");
        var root = Chain("Hall", 30f, 0, "crate");
        var own = Chain("Holder", 40f, 0);
        Build("""
            { "LevelLayout": 7, "Position": { "x": 20 }, "NameContains": "crate", "UpLevels": 1 },
            { "LevelLayout": 7, "Position": { "x": 30 }, "NameContains": "crate", "UpLevels": 9 },
            { "LevelLayout": 7, "Position": { "x": 40 } }
            """);
        Assert.False(one.last.activeSelf);
        Assert.True(one.root.activeSelf);
        Assert.False(root.root.activeSelf);
        Assert.True(own.root.activeSelf);
        Assert.Contains("remove (): 'leaf'", Log);
    }

    [Fact]
    public void ObjectsOutOfRangeOrNotMatchingStayAndNothingMatchedWarns()
    {
        var unmatched = Chain("Crate", 60f, 0);
        // The Mine leaf box reaches x 62.5, which is 2.5 from x 60 and so outside radius 2. The
        // Crate at x 60 is in range, but its name does not contain mine.
        var far = Chain("Mine", 63f, 0);
        Build("""{ "LevelLayout": 7, "Position": { "x": 60 }, "Radius": 2, "NameContains": "mine", "Note": "n" }""");
        Assert.True(unmatched.root.activeSelf && far.root.activeSelf);
        Assert.Contains("[Warning:ColonyTweaks] remove (n): nothing matched", Log);
    }
}
