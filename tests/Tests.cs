/*
 * xUnit tests drive the example host's Open and Handle against the static Engine scene, then check
 * object names and positions, the Build component's vectors list and the pos.txt file that is
 * loaded and saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Each test plays in a fresh data folder through the example's scenes and input lines.
public class Tests
{
    public Tests()
    {
        // A new folder per test means prefs.txt and pos.txt start absent, while the Engine objects
        // are reset only by LoadLevel.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    static string pos => Path.Combine(Application.persistentDataPath, "pos.txt");

    static UnityScript.Lang.Array vectors => Object.FindObjectOfType<Build>().vectors;

    static void Play(params string[] lines)
    {
        Program.Open();
        foreach (string line in lines)
        {
            Program.Handle(line);
        }
        Engine.Frame(0.1f);
    }

    static void At(string name, float x, float y, float z)
    {
        Vector3 p = GameObject.Find(name).transform.position;
        Assert.Equal((x, y, z), (p.x, p.y, p.z));
    }

    [Fact]
    public void MenuCountsItsStartsAcrossRuns()
    {
        Play();
        // Both runs share this test's folder, so the stored count carries over from the first to
        // the second.
        Play();
        Assert.Equal(2, PlayerPrefs.GetInt("TimeOpened"));
    }

    [Fact]
    public void PlayLoadsTheGameScene()
    {
        StringWriter error = new StringWriter();
        TextWriter stderr = System.Console.Error;
        // The error stream is captured so the test also fails on a missing scene or on an
        // exception logged from Start or Update.
        System.Console.SetError(error);
        Play("play");
        System.Console.SetError(stderr);
        Assert.NotNull(GameObject.Find("Ground"));
        Assert.NotNull(vectors);
        Assert.Empty(error.ToString());
    }

    [Fact]
    public void LoadSpawnsOneBlockALineOfItsTypeNamedInFileOrder()
    {
        File.WriteAllLines(pos, ["0,-1,0,1", "1,0,0,2", "2,1,0,3", "3,2,0,4", "4,3,0,5"]);
        Program.Open();
        Program.Handle("play");
        // The expected names pair the fourth numbers 1 to 5 with Wood, Brick, Glass, Stone and
        // Log.
        Assert.Equal(["Ground", "Player", "Wood(Clone)", "Brick(Clone)", "Glass(Clone)", "Stone(Clone)", "Log(Clone)"], Engine.objects.ConvertAll(o => o.name));
        Engine.Frame(0.1f);
        At("0", 0, -0.99f, 0);
        At("4", 4, 3, 0);
    }

    [Fact]
    public void ClicksPlaceTheSelectedBlockOnTheGroundThenOnItsTop()
    {
        Play("play", "select 2", "down 400 140", "up 400 140", "down 400 140", "up 400 140");
        // Pixel (400, 140) gives the direction (0, -0.308, 1) from (0, 2, -5), which meets the
        // ground's top y=-0.5 at z≈3.12, cell 3.
        At("0", 0, -0.99f, 3);
        At("1", 0, 0, 3);
        Assert.Equal(["0,-1,3,2", "0,0,3,2"], vectors);
    }

    [Fact]
    public void HoldRemovesTheBlockHitAndTheLastTakesItsPlaceButNotTheGround()
    {
        File.WriteAllLines(pos, ["0,-1,3,3", "0,0,3,3", "1,-1,3,5"]);
        // Each "wait 1" runs round(1*10)=10 frames plus Handle's own, so each press is held for 11
        // frames.
        Play("play", "down 400 140", "wait 1", "up 400 140", "down 300 140", "wait 1", "up 300 140");
        At("1", 1, -0.99f, 3);
        At("2", -2, -0.99f, 3);
        Assert.Equal(["0,-1,3,3", "1,-1,3,5", "-2,-1,3,1"], vectors);
    }

    [Fact]
    public void SaveWritesOnlyTheCurrentLinesWhichLoadBack()
    {
        File.WriteAllLines(pos, ["0,-1,3,3", "0,0,3,3", "1,-1,3,5"]);
        Play("play", "down 400 140", "wait 1", "up 400 140", "save");
        Assert.Equal(["0,-1,3,3", "1,-1,3,5"], File.ReadAllLines(pos));
        Play("play");
        At("1", 1, -0.99f, 3);
        Assert.Null(GameObject.Find("2"));
    }

    // A click in the bottom fifth, on a hit 14 or more away, or dragged to another cell.
    [Theory]
    [InlineData("400 100", "400 100")]
    [InlineData("400 250", "400 250")]
    [InlineData("400 140", "520 140")]
    public void ClickThatBreaksARuleChangesNothing(string down, string up)
    {
        // For (400, 250) the ray drops about 0.096 per unit of depth and meets the ground about 26
        // away.
        Play("play", "down " + down, "up " + up);
        // Only Ground and Player remain, so no block was spawned.
        Assert.Equal(2, Engine.objects.Count);
        Assert.Empty(vectors);
    }
}
