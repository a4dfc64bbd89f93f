// Settings, Options, Save, the fitness zone and the Generation label of a second race.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Goes back to the main menu and starts the race again, waiting ten frames after the load.
    /// </summary>
    static void QuitToMainAndStart()
    {
        Host.Run("press Pause");
        Host.Run("click Quit");
        Host.Run("click QuitToMain");
        Host.Run("wait 1");
        Host.Run("click ChangeScene " + Scenes.RACE);
        Host.Run("wait 10");
    }

    [Fact]
    public void TheOptionsPanelSetsAllFourSettingsAndTheRaceUsesThem()
    {
        Play.Race();
        Host.Run("press Pause");
        Host.Run("click Options");
        // Sets all four settings. The car-count label must already read 12 before UpdatePrefs
        // stores the values.
        Host.Run("set numberOfCars 12");
        Host.Run("set mutationRate 50");
        Host.Run("set Engine 0");
        Host.Run("pick actFunc sigmoid");
        Assert.Equal("12", Play.Text("numberOfCarsValue"));
        Host.Run("click UpdatePrefs");
        Host.Run("click Resume");
        QuitToMainAndStart();

        // The new race must use the settings: 12 cars, sigmoid, Rate 0.5 from a slider value of
        // 50, and v of 0 from Engine 0.
        var cars = Play.Cars();
        Assert.Equal(12, cars.Length);
        Assert.All(cars, c =>
        {
            Assert.Equal("sigmoid", c.car.brain.AFType);
            Assert.Equal(0.5f, c.car.brain.Rate);
            Assert.Equal(0, c.car.v);
        });
    }

    [Fact]
    public void SaveBestCarWritesTheBestCarsNetwork()
    {
        Play.Race();
        // The file is named after the best active car in the working directory. It is deleted
        // first, so reading it proves a fresh write.
        var car = Object.FindObjectOfType<TrackManager>().bestActiveCar.car;
        File.Delete(car.name + ".txt");
        Host.Run("click SaveBestCar");

        var lines = File.ReadAllLines(car.name + ".txt");
        var expected = car.brain.weights.Select(layer => string.Join("\n", layer.Select(n => string.Join(" ", n))));
        // Expected layout: the activation name on the first line, then one line per neuron with
        // space-separated weights, and a blank line between layers.
        Assert.Equal("tanh\n" + string.Join("\n\n", expected), string.Join("\n", lines));
        File.Delete(car.name + ".txt");
    }

    [Fact]
    public void TheFitnessZoneAddsItsValueOnceToEachCarDrivingThroughIt()
    {
        Play.Race();
        var zone = GameObject.Find("FitnessZone");
        var car = Play.Cars()[4].car;
        car.brain.SetFitness(0);
        // Two trips of two frames in the zone and two at the start. The total must still equal the
        // zone's value once.
        for (int pass = 0; pass < 2; pass++)
        {
            car.transform.position = zone.transform.position;
            Host.Run("wait 2");
            car.transform.position = RaceCar.startPos;
            Host.Run("wait 2");
        }
        Assert.Equal(zone.GetComponent<FitnessAdder>().fitnessValue, car.brain.GetFitness(0));
    }

    [Fact]
    public void ASecondRaceStartsAtGenerationZero()
    {
        Play.Race();
        foreach (var car in Play.Cars())
            car.car.motorForce = 0;
        Play.Until(() => Play.Text("Generation") == "Generation: 1", 1000);
        QuitToMainAndStart();
        // After restarting, the label must read 0 and there must be eight checkpoints with ids 0
        // to 7. The next generation must then count to 1, not 2.
        Assert.Equal("Generation: 0", Play.Text("Generation"));
        Assert.Equal(Enumerable.Range(0, 8), Play.Checkpoints().Select(c => c.checkpointID));
        foreach (var car in Play.Cars())
            car.car.motorForce = 0;
        Play.Until(() => Play.Text("Generation") != "Generation: 0", 1000);
        Assert.Equal("Generation: 1", Play.Text("Generation"));
    }
}
