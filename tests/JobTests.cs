/*
 * Runs the game's jobs through the example's scenes: each test registers them, loads the run or
 * the menu, steps fixed frames with keys held, then reads the player, the score text, the hazards
 * and the track sets back out of the scene. Reseeding Random before a run makes its hazard layout
 * repeat for a seed. The engine keeps its scene, held keys and coroutines in static state that
 * every test shares, so the tests run one at a time, and a load clears the previous test's scene
 * at the next step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in keeps static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of shared/JOBS.md, through the example's scenes on the stand-in.</summary>
public class JobTests
{
    private static GameObject Run(int seed = 1)
    {
        Scenes.Register();
        // Seeded before the step that builds the run, so any Random.Range drawn while it builds
        // repeats for the same seed.
        Random.InitState(seed);
        SceneManager.LoadScene(1);
        Engine.Step();
        return GameObject.Find("Player");
    }

    /// <summary>A hazard of the run's prefabs, 1 above the lane as GameController places them.</summary>
    private static GameObject Place(string hazard, float x, float z) => Object.Instantiate(
        Object.FindObjectOfType<GameController>().hazards.First(h => h.name == hazard), new Vector3(x, 1, z), Quaternion.identity);

    private static Text Score() => Object.FindObjectOfType<Canvas>().GetComponentInChildren<Text>();

    /// <summary>
    /// A destroyed hazard is still a live reference, but it drops out of the scene at the end of
    /// its step, so removal is checked by whether it can still be found.
    /// </summary>
    private static bool InScene(GameObject hazard) => Object.FindObjectsOfType(typeof(Obstacle)).Contains(hazard.GetComponent<Obstacle>());

    private static IEnumerable<float> Sets() =>
        Object.FindObjectsOfType(typeof(TrackGenerator)).Select(t => ((TrackGenerator)t).transform.position.z);

    [Fact]
    public void TheMenusButtonStartsTheRun()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
        Assert.Null(GameObject.Find("Player"));
        Object.FindObjectOfType<LoadScene>().Load();
        Engine.Step();
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void HoldingURestartsTheRunAndClearsTheLoss()
    {
        Run();
        Place("Barrier", 0, 3);
        Scenes.Hold(0.5f);
        Assert.StartsWith("YOU LOSE!", Score().text);
        // Five steps with U held, then one more step in which a requested load is carried out; z
        // 0.2 is 10 × 0.02, a single fixed step at the starting speed of 10, so the run was built
        // fresh on that step.
        Scenes.Hold(0.1f, KeyCode.U);
        Engine.Step();
        Assert.Equal("Score\n1", Score().text);
        Assert.Equal(0.2f, GameObject.Find("Player").transform.position.z, 0.01f);
    }

    [Fact]
    public void TheRunnerSpeedsUpAlongItsForward()
    {
        var player = Run();
        Scenes.Hold(1f);
        var velocity = player.GetComponent<Rigidbody>().velocity;
        // The speed of 10 set in Scenes.Run, plus 0.5 acceleration over the one second held.
        Assert.Equal(10.5f, velocity.z, 0.02f);
        Assert.Equal(0f, velocity.x + velocity.y);
    }

    [Theory]
    [InlineData(-3f, KeyCode.LeftArrow, KeyCode.A)]
    [InlineData(3f, KeyCode.RightArrow, KeyCode.D)]
    [InlineData(0f, KeyCode.LeftArrow)]
    [InlineData(0f, KeyCode.D)]
    public void TheLaneChangesOnlyWhenBothHoldOneDirection(float lane, params KeyCode[] keys)
    {
        var player = Run();
        Scenes.Hold(0.1f, keys);
        // Lanes -3, 0 and 3 match the track parts' x; one key of a pair leaves the runner at 0.
        Assert.Equal(lane, player.transform.position.x);
    }

    [Fact]
    public void AnEdgeLaneHoldsAndAChangeWaitsWhileHeld()
    {
        var player = Run();
        Scenes.Hold(0.5f, KeyCode.LeftArrow, KeyCode.A);
        Assert.Equal(-3f, player.transform.position.x);
        Scenes.Hold(0.1f, KeyCode.RightArrow, KeyCode.D);
        Assert.Equal(0f, player.transform.position.x);
        // After the change at 0.1 s, holding on for 0.2 s more gives no second change, but 0.2 s
        // after that there is one.
        Scenes.Hold(0.2f, KeyCode.RightArrow, KeyCode.D);
        Assert.Equal(0f, player.transform.position.x);
        Scenes.Hold(0.2f, KeyCode.RightArrow, KeyCode.D);
        Assert.Equal(3f, player.transform.position.x);
    }

    [Fact]
    public void TheScoreStartsAtOneAndTicksEachSecond()
    {
        Run();
        Assert.Equal("Score\n1", Score().text);
        Scenes.Hold(1f);
        Assert.Equal("Score\n2", Score().text);
    }

    [Fact]
    public void ACoinSpinsAndTouchingItAddsAHundredAndRemovesIt()
    {
        Run();
        var near = Place("Coin", 0, 3);
        var far = Place("Coin", 3, 30);
        Scenes.Hold(0.5f);
        Assert.Equal("Score\n101", Score().text);
        Assert.Contains(Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(),
            sound => sound.isPlaying && sound.clip == near.GetComponent<AudioSource>().clip);
        Assert.False(InScene(near));
        // The far coin at z 30 is out of reach in 0.5 s, so it is only checked for 25 degrees
        // about z after the 25 steps held, comparing the z component to three places.
        Assert.Equal(Quaternion.Euler(0, 0, 25f).z, far.transform.rotation.z, 3);
    }

    [Fact]
    public void APenaltyTakesTwoHundredStaysAndTurnsTheScoreRedUntilItIsBackAboveZero()
    {
        Run();
        var cone = Place("Cone", 0, 3);
        Scenes.Hold(0.5f);
        // The starting 1 minus 200.
        Assert.Equal("Score\n-199", Score().text);
        Assert.Equal(Color.red, Score().color);
        Assert.True(cone.GetComponent<AudioSource>().isPlaying);
        Assert.True(InScene(cone));
        Place("Coin", 0, 8);
        Place("Coin", 0, 10);
        Scenes.Hold(0.5f);
        // -199 + 100 + 100 = 1, plus the tick at one second of run time, gives 2.
        Assert.Equal("Score\n2", Score().text);
        Assert.Equal(Color.white, Score().color);
    }

    [Fact]
    public void ACrashStopsTheSoundsTheRunnerAndTheScore()
    {
        var player = Run();
        Place("Barrier", 0, 3);
        Scenes.Hold(0.5f);
        // The barrier is hit before the first second, so the final score is the starting 1.
        Assert.Equal("YOU LOSE!\nFinal Score: 1", Score().text);
        Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
        Assert.All(player.GetComponents<AudioSource>(), sound => Assert.True(sound.isPlaying));
        Assert.False(player.GetComponent<BoxCollider>().enabled);
        Assert.True(player.transform.position.y > 1f);
        var velocity = player.GetComponent<Rigidbody>().velocity;
        Scenes.Hold(1f, KeyCode.LeftArrow, KeyCode.A);
        Assert.Equal("YOU LOSE!\nFinal Score: 1", Score().text);
        Assert.Equal(0f, player.transform.position.x);
        Assert.Equal(velocity, player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void EachSetPlacesHazardsWithArrowsInOneOrTwoLanesAndSometimesASign()
    {
        var seen = new HashSet<(int, bool)>();
        for (int seed = 0; seed < 20; seed++)
        {
            Run(seed);
            var hazards = Object.FindObjectsOfType(typeof(Obstacle)).Select(o => ((Obstacle)o).transform).ToList();
            Assert.All(hazards, h => Assert.Contains(h.position, new[] { -3f, 0f, 3f }.Select(x => new Vector3(x, 1, 20))));
            Assert.All(hazards, h => Assert.Equal(h.position + new Vector3(0, 1, 0), h.Find("Arrow").position));
            Assert.Equal(hazards.Count, hazards.Select(h => h.position.x).Distinct().Count());
            var sign = GameObject.Find("LeftSign") ?? GameObject.Find("RightSign");
            Assert.Equal(10f, sign?.transform.position.z ?? 10f);
            seen.Add((hazards.Count, sign != null));
        }
        // One hazard or two, each with a sign or without.
        Assert.Equal(4, seen.Count);
    }

    [Fact]
    public void EnteringASetSpawnsTheNextAndASetFarBehindIsRemoved()
    {
        var player = Run();
        Assert.Equal(new[] { 0f, 33f }, Sets().OrderBy(z => z));
        // The set at 33 has a box 33 deep, so it reaches back to z 16.5, and the player's unit box
        // touches it past z 16; a speed rising from 10 by 0.5 per second puts the player near z
        // 17.7 after 1.7 s.
        Scenes.Hold(1.7f);
        Assert.Equal(new[] { 0f, 33f, 66f }, Sets().OrderBy(z => z));
        player.transform.position = new Vector3(0, 1, 61);
        Engine.Step();
        Assert.DoesNotContain(0f, Sets());
    }

    [Fact]
    public void AHazardIsRemovedTwoSecondsAfterItLeavesTheView()
    {
        Run();
        var coin = Place("Coin", 3, 2);
        // The camera sits 6 behind the player and faces +z, so the coin at z 2 falls behind it
        // near player z 8, about 0.8 s in; two seconds later is about 2.8 s, between the checks at
        // 2.5 and 3 s.
        Scenes.Hold(2.5f);
        Assert.True(InScene(coin));
        Scenes.Hold(0.5f);
        Assert.False(InScene(coin));
    }
}
