// Jobs 1-4: the main menu, the race, evolution; then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RaceTests
{
    [Fact]
    public void TheMainMenuOpensWithItsIconsAndStartLoadsTheRace()
    {
        Host.Open();
        Assert.Equal(Scenes.MAIN_MENU, SceneManager.loadedScene);
        // Exactly three Images under Icons must carry a sprite.
        Assert.Equal(3, GameObject.Find("Icons").transform.GetComponentsInChildren<Image>().Count(i => i.sprite != null));

        Host.Run("click ChangeScene " + Scenes.RACE);
        Host.Run("wait 1");
        Assert.Equal(Scenes.RACE, SceneManager.loadedScene);
        // The menu's root objects are removed by the scene change, so Icons is gone.
        Assert.Null(GameObject.Find("Icons"));
        Assert.NotNull(GameObject.Find("Track"));
    }

    [Fact]
    public void QuitClosesTheProgram()
    {
        Host.Open();
        Host.Run("click Quit");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void CarsSpawnNamedAtTheStartAndAreScoredAlongTheCheckpoints()
    {
        Play.Race();
        // Read from the same Resources folder that Resources.Load falls back to. Car names only
        // need to start with a listed name, so suffixes are allowed.
        var names = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "carNames.txt"));
        var points = Play.Checkpoints();
        var cars = Play.Cars();
        Assert.Equal(PreferenceValues.totalRacers, cars.Length);
        foreach (var car in cars)
        {
            Assert.Contains(names, n => car.car.name.StartsWith(n));
            Assert.Equal(0.025f, car.car.brain.Rate);
            // Every car starts one unit above checkpoint 0. A dot product above 0.99 means it
            // faces checkpoint 1 to within about eight degrees.
            Assert.True(Vector3.Distance(points[0].transform.position + new Vector3(0, 1, 0), car.car.transform.position) < 0.1f);
            Assert.True(Vector3.Dot(car.car.transform.forward, (points[1].transform.position - points[0].transform.position).normalized) > 0.99f);
        }

        // Driven by their brains, some pass checkpoint 1, and are scored between its reward and the next.
        Play.Until(() => cars.Any(c => c.lastCheckpoint >= 3), 3000);
        // The leader's fitness must lie between checkpoint 1's rewardFromStart and that of its
        // lastCheckpoint, which is at least 3.
        var leader = cars.First(c => c.lastCheckpoint >= 3);
        Assert.InRange(leader.car.fitness, points[1].rewardFromStart, points[leader.lastCheckpoint].rewardFromStart);
    }

    [Fact]
    public void AGenerationEndsAndTheNextStartsBred()
    {
        Play.Race();
        Assert.Equal("Generation: 0", Play.Text("Generation"));
        RaceCar[] order = Play.Cars();
        var before = order.Select(c => (c.car.name, c.car.brain)).ToArray();
        // The snapshot is taken before each frame. When the label turns to 1, order and before
        // therefore still describe the last frame of generation 0. The loop is capped at 5000
        // frames.
        for (int frames = 0; frames < 5000 && Play.Text("Generation") == "Generation: 0"; frames++)
        {
            order = Play.Cars();
            before = order.Select(c => (c.car.name, c.car.brain)).ToArray();
            Host.Run("wait 1");
        }

        Assert.Equal("Generation: 1", Play.Text("Generation"));
        for (int i = 0; i < order.Length; i++)
        {
            var car = order[i].car;
            Assert.True(car.enabled);
            Assert.True(Vector3.Distance(RaceCar.startPos, car.transform.position) < 0.5f);
            // The first two places keep their name and the same Brain object. Every other car gets
            // " .jr" appended and a different brain. All cars are re-enabled within 0.5 of
            // startPos.
            Assert.Equal(i < 2 ? before[i].name : before[i].name + " .jr", car.name);
            Assert.Equal(car.name, car.transform.Find("NameLabel").GetComponent<TextMesh>().text);
            Assert.Equal(i < 2, car.brain == before[i].brain);
        }
    }

    [Fact]
    public void CheckpointsAreSortedByIdAndRewardedByLegLength()
    {
        Play.Race();
        var points = Play.Checkpoints();
        // Only four checkpoints are passed, with id 0 placed last, to prove the result is sorted
        // by id.
        var shuffled = new[] { points[1], points[2], points[3], points[0] };
        var spawner = new TrackSpawner();
        var sorted = spawner.SetupCheckpoints(shuffled);

        Assert.Equal(new[] { 0, 1, 2, 3 }, sorted.Select(c => c.checkpointID));
        float length = Enumerable.Range(1, 3).Sum(i => Vector3.Distance(sorted[i].transform.position, sorted[i - 1].transform.position));
        Assert.Equal(length, spawner.trackLength, 3);
        Assert.Equal(1f, sorted[3].rewardFromStart, 3);
        // Each leg's completeReward is its share of the total length. For example, legs of 10, 20
        // and 30 give a length of 60, and checkpoint 1 gets 10/60, about 0.167.
        Assert.Equal(Vector3.Distance(sorted[1].transform.position, sorted[0].transform.position) / length, sorted[1].completeReward, 3);
        Assert.Equal(sorted[0].transform.position + new Vector3(0, 1, 0), spawner.startPoint);
    }

    [Fact]
    public void ACarIsScoredByItsShareOfTheLegItIsOn()
    {
        Play.Race();
        var points = Play.Checkpoints();
        var car = Play.Lead(5, 1);
        // Past checkpoint 1, halfway along leg 1 to 2 (the car rides one unit above the checkpoints).
        car.car.transform.position = (points[1].transform.position + points[2].transform.position) / 2 + new Vector3(0, 1, 0);
        Host.Run("wait 1");

        // After reaching checkpoint 1 and moving on, the car's lastCheckpoint must read 2.
        Assert.Equal(2, car.lastCheckpoint);
        float distance = Vector3.Distance(points[2].transform.position, (points[1].transform.position + points[2].transform.position) / 2 + new Vector3(0, 1, 0));
        Assert.Equal(points[1].rewardFromStart + (points[2].disToLast - distance) / points[2].disToLast * points[2].completeReward, car.car.fitness, 2);
    }

    [Fact]
    public void ACarStopsOnAWallAtTheFinishOrWhenItStalls()
    {
        Play.Race();
        var points = Play.Checkpoints();
        var cars = Play.Cars();
        var wall = GameObject.FindGameObjectsWithTag("Wall").First();
        // Three cases in one frame. Car 0 sits on a wall. Car 1 is at the last checkpoint with
        // lastCheckpoint set to its index. Car 2 has no motor force.
        cars[0].car.transform.position = wall.transform.position;
        cars[1].lastCheckpoint = points.Length - 1;
        cars[1].car.transform.position = points[points.Length - 1].transform.position + new Vector3(0, 1, 0);
        cars[2].car.motorForce = 0;
        Host.Run("wait 1");

        Assert.False(cars[0].car.enabled);
        Assert.False(cars[1].car.enabled);
        // The finisher's fitness must be exactly 1, the last checkpoint's rewardFromStart.
        Assert.Equal(1f, cars[1].car.fitness);
        // A car that makes no progress has three times INITIAL_TTL steps to leave the start.
        Host.Run("wait 290");
        Assert.True(cars[2].car.enabled);
        Host.Run("wait 20");
        Assert.False(cars[2].car.enabled);
    }

    [Fact]
    public void CarPlacesFollowTheListAndTheBestAreTheFirstEvolvers()
    {
        Play.Race();
        Host.Run("wait 100");
        var cars = Play.Cars();
        for (int i = 0; i < cars.Length; i++)
            Assert.Equal(i, cars[i].carIndex);
        Assert.Same(cars[0], TrackManager.GetNextCar(cars.Length - 1));

        // A standalone CarManager with three cars. Clearing evolveFrom on the best car drops it
        // from the result, and a null fills the freed third slot.
        var manager = new CarManager();
        manager.SetCheckpoints(Play.Checkpoints());
        manager.SpawnCars(3, Vector3.zero, Quaternion.identity);
        var spawned = manager.GetBestXAICars(null, 3);
        spawned[0].evolveFrom = false;
        Assert.Equal(new[] { spawned[1], spawned[2], null }, manager.GetBestXAICars(null, 3));
    }

    [Fact]
    public void BrainsActivateCrossBreedAndMutate()
    {
        // PreferenceValues is static, so defaults are set only if no earlier test has set them.
        if (!PreferenceValues.isSet)
            PreferenceValues.SetDefaultValues();
        var brain = new Brain();
        brain.AFType = "sigmoid";
        // Sigmoid gives 0.5 at 0. Step gives 0 at 0 and 1 at 0.1. An unknown type returns its
        // input unchanged.
        Assert.Equal(0.5f, brain.ActivationFunction(0));
        brain.AFType = "tanh";
        Assert.Equal((float)Math.Tanh(0.5), brain.ActivationFunction(0.5f));
        brain.AFType = "step";
        Assert.Equal(new[] { 0f, 1f }, new[] { brain.ActivationFunction(0), brain.ActivationFunction(0.1f) });
        brain.AFType = "other";
        Assert.Equal(-3f, brain.ActivationFunction(-3));

        var other = new Brain();
        // With Rate 0, every child weight must equal either parent's weight in that position, and
        // each parent must supply at least one.
        brain.Rate = 0;
        var child = brain.CrossBreed(other);
        var pairs = Weights(child).Zip(Weights(brain), Weights(other)).ToList();
        Assert.All(pairs, p => Assert.True(p.First == p.Second || p.First == p.Third));
        Assert.Contains(pairs, p => p.First != p.Second);
        Assert.Contains(pairs, p => p.First != p.Third);

        var before = Weights(child).ToList();
        // A chance of 0 leaves every weight as it was; a chance of 1 changes every weight.
        child.MutateSimple(0);
        Assert.Equal(before, Weights(child));
        child.MutateSimple(1);
        Assert.All(Weights(child).Zip(before), p => Assert.NotEqual(p.First, p.Second));

        // Mutate changes a weight rarely: each of its four changes has a chance of 0.2 %.
        var wide = new Brain(new[] { 5, 40, 40, 2 });
        before = Weights(wide).ToList();
        wide.Mutate();
        // At least one weight must change, and at most one twentieth of all weights.
        Assert.InRange(Weights(wide).Zip(before).Count(p => p.First != p.Second), 1, before.Count / 20);
    }

    /// <summary>
    /// Flattened in layer, neuron, weight order so that Zip pairs the same positions across brains.
    /// </summary>
    static float[] Weights(Brain brain) => brain.weights.SelectMany(l => l.SelectMany(n => n)).ToArray();
}
