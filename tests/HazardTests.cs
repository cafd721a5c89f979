/*
 * Checks level 1's hazards and moving scenery by driving a GameRun with the player's commands,
 * then reading scene objects, the clips AudioSource recorded and the printed screen. Each test
 * opens its own run into level 1, looks up the objects it needs before advancing time, and reuses
 * those references across waits. Deaths are checked through Dead, whose added wait lets the
 * results panel appear before show prints it.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static GameRun;

public class HazardTests
{
    /// <summary>Takes the steps, then waits for the results panel and shows the screen.</summary>
    private static string Dead(GameRun game, params string[] steps) => game.Run(steps.Append("wait 2.6").Append("show").ToArray());

    [Fact]
    public void TimedSpikesKillWhileUpThenSinkAndRiseOnTheirCycle()
    {
        using GameRun game = Level1();
        // The spikes are found once before any wait, so each later assert reads the same object
        // through its cycle.
        Transform spikes = GameObject.Find("TimedSpikes").transform;
        BoxCollider box = spikes.GetComponent<BoxCollider>();
        // Two right presses put the player on the raised spikes; the death text appears only
        // because of Dead's extra wait.
        Assert.Contains("You are dead!", Dead(game, Right, Step, Right));
        // 0.3 s after the death the spikes have sunk: collider off, height scaled to zero, hide
        // clip played.
        game.Run("wait 0.3");
        Assert.False(box.enabled);
        Assert.Equal(0f, spikes.localScale.y);
        Assert.Contains("hideSpikes", AudioSource.Played);
        // 1.6 s later the cycle has them up again, collider on and back at local height 0.25.
        game.Run("wait 1.6");
        Assert.True(box.enabled);
        Assert.Equal(new Vector3(0f, 0.25f, 0f), spikes.localPosition);
        Assert.Contains("showSpikes", AudioSource.Played);
    }

    [Fact]
    public void TheLaserEndsAtItsFirstHitSetsOffTheMineInItAndKillsInTheBeam()
    {
        using GameRun game = Level1();
        LineRenderer line = GameObject.Find("Laser").GetComponent<LineRenderer>();
        // One frame in, the beam ends at its first hit, x 3.15; on the next frame the mine there
        // explodes and the beam runs on to x 1.6.
        game.Run("wait 0.02");
        // Vector3 == compares within a small tolerance, unlike an exact Assert.Equal.
        Assert.True(line.GetPosition(1) == new Vector3(3.15f, 0.25f, 3f));
        Assert.Contains("Detonator: explosion at (3.0, 0.2, 3.4)", game.Run("wait 0.02"));
        Assert.True(line.GetPosition(1) == new Vector3(1.6f, 0.25f, 3f));
        Transform quad = GameObject.Find("LaserQuad").transform;
        // The quad faces the camera: its forward lies along the camera-to-quad line within a tenth
        // of a degree.
        Assert.True(Vector3.Angle(quad.position - Camera.main.transform.position, quad.forward) < 0.1f);
        Assert.Contains("You are dead!", Dead(game, Walk(Up, 3, Right, Step, Right)));
    }

    [Fact]
    public void TheCannonsPooledBulletsDisableTheMineGrowThePoolAndKill()
    {
        using GameRun game = Level1();
        GameObject mine = GameObject.Find("CannonMine");
        int Bullets() => Engine.SceneObjects.Count(g => g.name == "Bullet(Clone)");
        game.Run("wait 0.8");
        // By 0.8 s bullets have hit the mine, so neither its collider nor its renderer is on.
        Assert.False(mine.GetComponent<BoxCollider>().enabled || mine.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(2, Bullets());
        Assert.Contains("You are dead!", Dead(game, Walk(Up, 5, Right, Step, Right)));
        // Seven shots with only three clones means fired bullets are reused, the pool having grown
        // from two to three.
        Assert.Equal(3, Bullets());
        Assert.Equal(7, AudioSource.Played.Count(clip => clip == "cannonShot2"));
        Assert.Contains("bulletExplosion", AudioSource.Played);
    }

    [Fact]
    public void AMineKillsOnTouchExplodesWithASoundByDistanceAndIsRemoved()
    {
        using GameRun game = Level1();
        // Four steps up and two to the right end on the mine.
        string shown = Dead(game, Walk(Up, 4, Right, Step, Right));
        Assert.Contains("You are dead!", shown);
        Assert.Contains("Detonator: explosion at (2.0, 0.2, 4.4)", shown);
        // Clips starting with "mine", in play order: two far clips come before one near clip.
        Assert.Equal(new[] { "mineFar", "mineFar", "mineNear" }, AudioSource.Played.Where(clip => clip.StartsWith("mine")));
        Assert.Null(GameObject.Find("Mine"));
    }

    [Fact]
    public void ThePlatformMovesOnlyAfterThePreviewAndTurnsAtItsEnd()
    {
        using GameRun game = Level1();
        // Clearing the level and pressing Next loads the next one, whose preview is still running
        // during the first check.
        game.Run(Walk(Up, 6, Step, "click NextBtn", "wait 2"));
        Transform platform = GameObject.Find("MovingPlatform").transform;
        Assert.Equal(0f, platform.position.z);
        // While the preview runs, the board measures distances from the main camera.
        Assert.Same(Camera.main.transform, Object.FindObjectOfType<BoardManager>().ObjectDistChecking);
        game.Run("wait 2");
        float rising = platform.position.z;
        Assert.InRange(rising, 0.5f, 1.5f);
        game.Run("wait 3");
        // After turning at its end, the platform is heading back toward zero, at least half a unit
        // below the earlier reading.
        Assert.InRange(platform.position.z, 0f, rising - 0.5f);
        // One left with no distance stays put and the frames go on.
        GameObject still = new GameObject("StillPlatform");
        still.AddComponent<Rigidbody>();
        // A MoveObject with no travel must not stall the frame loop; running it on a task bounded
        // to 5000 ms makes a hang fail the test instead of blocking the suite.
        Assert.True(Task.Run(() => { still.AddComponent<MoveObject>(); game.Run("wait 0.1"); }).Wait(5000));
    }

    [Fact]
    public void SceneryTurnsAndBobsAndTheRingsStepperTurnsToThePlayerAndBack()
    {
        using GameRun game = Level1();
        Transform rotator = GameObject.Find("Rotator").transform, smooth = GameObject.Find("SmoothRings").transform;
        // Skip(1) drops the stepper's own transform, which GetComponentsInChildren includes first.
        Transform[] rings = GameObject.Find("RingsStepper").GetComponentsInChildren<Transform>().Skip(1).ToArray();
        Quaternion[] normal = { Quaternion.identity, Quaternion.Euler(90f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f) };
        game.Run(Walk(Up, 5, Left, Step));
        Assert.Contains("stepper RingsStepper", game.Run("show"));
        Assert.All(rings, ring => Assert.True(ring.localRotation == normal[1]));
        Assert.NotEqual(0f, rotator.eulerAngles.y);
        Assert.NotEqual(0f, smooth.GetChild(0).localPosition.y);
        Assert.Equal(-smooth.GetChild(0).localPosition.y, smooth.GetChild(1).localPosition.y, 5);
        game.Run(Right, "wait 1.4");
        // Off the stepper, each ring eases back to its own rest rotation; a dot product above 0.98
        // allows a small remaining difference.
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(Quaternion.Dot(rings[i].localRotation, normal[i]) > 0.98f));
    }

    [Fact]
    public void BoardCheckingShowsNearObjectsFadesFartherOnesAndHidesTheFarthest()
    {
        using GameRun game = Level1();
        game.Run("wait 0.1");
        BoardManager board = Object.FindObjectOfType<BoardManager>();
        GameObject[] objects = { GameObject.Find("MovingPlatform"), GameObject.Find("Rotator"), GameObject.Find("SmoothRings") };
        // Each object is put into the board's colour list by hand, with its renderer and
        // materials, so checking can fade or hide it.
        foreach (GameObject go in objects)
        {
            Renderer r = go.GetComponent<Renderer>();
            TransformPlusColor entry = new TransformPlusColor { tran = go.transform };
            entry.renderersList.Add(new RendererMember { rendererProp = r, materialProp = r.material, sharedMaterialProp = r.sharedMaterial });
            board.transColorList.Add(entry);
        }
        GameObject spikes = GameObject.Find("TimedSpikes");
        // The spikes go in through AddGameObjectToList, which swaps their shared material for the
        // board's bullet material.
        board.AddGameObjectToList(spikes);
        board.StartBoardChecking();
        game.Run("wait 0.1");
        // The nearest object stays opaque, the middle one fades to alpha 0.875 with a shader still
        // set, and the farthest is deactivated.
        Assert.Equal(new[] { true, true, false }, objects.Select(go => go.activeSelf));
        Assert.Equal(1f, objects[0].GetComponent<Renderer>().material.color.a);
        Assert.Equal(0.875f, objects[1].GetComponent<Renderer>().material.color.a, 3);
        Assert.NotNull(objects[1].GetComponent<Renderer>().material.shader);
        Assert.Same(board.bulletSharedMaterial, spikes.GetComponent<Renderer>().sharedMaterial);
        // Removing the spikes leaves no pending changes.
        board.RemoveGameObjFromList(spikes);
        Assert.Empty(board.changeList);
    }
}
