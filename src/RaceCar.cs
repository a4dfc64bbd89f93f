/*
 * Holds one car's race progress for CarManager: the next checkpoint index, time per leg and a TTL
 * step budget. The start pose and INITIAL_TTL are static, shared by every car and set in
 * SpawnCars.
 */
using UnityEngine;

public class RaceCar
{
    public static int INITIAL_TTL { get; set; }


    public static Vector3 startPos;
    public static Quaternion startRot;
    public int carIndex = 0; // Used to keep track of location in cars list.
    public int TTL { get; private set; } // Time to live
    /// <summary>
    /// Starts at 1 because checkpoint 0 is the start point.
    /// </summary>
    public int lastCheckpoint = 1;
    public float[] completeTimes;
    public float timeOnCheckpoint = 0;

    public CarController car;
    public bool evolveFrom;

    public RaceCar(int checkpointsize = 0, CarController carController = null, bool evolve = true)
    {
        car = carController;
        completeTimes = new float[checkpointsize];
        evolveFrom = evolve;
        TTL = INITIAL_TTL * 3;
    }

    public void ResetValues()
    {
        lastCheckpoint = 1;
        completeTimes = new float[completeTimes.Length];
        timeOnCheckpoint = 0;
        car.fitness = 0;
        TTL = INITIAL_TTL * 3;
        car.transform.position = startPos;
        car.transform.rotation = startRot;

    }

    public int TickDown()
    {
        return --TTL;
    }

    /// <summary>
    /// Only lowers TTL: a count above INITIAL_TTL drops to it, a count at or below it stays.
    /// </summary>
    public void ResetTTL()
    {
        if (TTL > INITIAL_TTL)
        {
            TTL = INITIAL_TTL;
        }
    }
}
