/*
 * Checks walls built at build done. A wall takes the layer of the floor where it stands, or 0
 * where there is none, and keeps its size and Y rotation. With ShowWalls it gets a collider-free
 * cube at its position, and cleanup removes both. Build done is raised twice, yet exactly two
 * walls exist.
 */
using System.Linq;
using GTFO.API;
using UnityEngine;
using Xunit;

namespace ColonyTweaks.Tests;

public class WallTests : Host
{
    static BoxCollider[] Walls() =>
        Object.FindObjectsOfType<BoxCollider>().Where(c => c.name == "ColonyTweaks_Wall").OrderBy(c => c.transform.position.x).ToArray();

    [Fact]
    public void WallsTakeTheFloorsLayerAndGoWithTheLevel()
    {
        Make("Floor", new Vector3(0f, -0.5f, 0f), size: new Vector3(20f, 1f, 20f), layer: 9);
        Start("""
            { "ShowWalls": true, "Walls": [
              { "LevelLayout": 7, "Position": { "x": 2, "y": 1.5 }, "Size": { "x": 4, "y": 3, "z": 0.5 }, "RotationY": 30 },
              { "LevelLayout": 7, "Position": { "x": 50 } } ] }
            """);
        LevelAPI.RaiseBuildDone();
        LevelAPI.RaiseBuildDone();
        var w = Walls();
        // The floor spans x -10 to 10, so the wall at x 2 gets layer 9 and the one at x 50 keeps
        // 0.
        Assert.Equal(new[] { 9, 0 }, w.Select(c => c.gameObject.layer));
        Assert.Equal(new Vector3(4f, 3f, 0.5f), w[0].size);
        Assert.Equal(30f, w[0].transform.rotation.eulerAngles.y);
        var cube = Object.FindObjectsOfType<Transform>().Single(t => t.parent == w[0].transform);
        Assert.Null(cube.gameObject.GetComponent<Collider>());
        Assert.Equal(w[0].transform.position, cube.position);
        LevelAPI.RaiseLevelCleanup();
        Assert.Empty(Walls());
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Cube");
    }
}
