// Drives the example's scenes as a player does: typed commands, then a look at the objects.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static void Race()
    {
        Host.Open();
        PreferenceValues.SetDefaultValues();
        Host.Run("click ChangeScene " + Scenes.RACE);
        Host.Run("wait 1");
    }

    // The race's cars in race order.
    public static RaceCar[] Cars() =>
        Enumerable.Range(0, GameObject.FindGameObjectsWithTag("car").Length).Select(i => TrackManager.GetNextCar(i - 1)).ToArray();

    public static Checkpoint[] Checkpoints() =>
        GameObject.Find("Track").transform.GetComponentsInChildren<Checkpoint>().OrderBy(c => c.checkpointID).ToArray();

    // Takes a car along the checkpoints to the given one, so that it leads the race.
    public static RaceCar Lead(int car, int checkpoint)
    {
        var racer = Cars()[car];
        var points = Checkpoints();
        for (int i = 1; i <= checkpoint; i++)
        {
            racer.car.transform.position = points[i].transform.position + new Vector3(0, 1, 0);
            Host.Run("wait 1");
        }
        return racer;
    }

    public static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    public static void Until(Func<bool> done, int frames)
    {
        for (; frames > 0 && !done(); frames--)
            Engine.Frame();
        Assert.True(done());
    }
}
