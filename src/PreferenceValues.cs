/*
 * Static settings shared across scenes, plus a buffer of pre-drawn random numbers.
 * SetDefaultValues seeds Unity's generator, fills the buffer, loads resources and sets defaults,
 * and it must run before any random value is requested. The menus and brains then read and
 * overwrite these properties.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PreferenceValues
{
    private static int RAND_BUFSIZ = 1000,
        RAND_VARIANCE = 10000;

    public static bool isSet;
    //This field is for hoarding random numbers for the program
    private static List<int> randomValues;
    public static int totalRacers { get; set; }
    public static int totalEvolvers { get; set; }
    public static float maxSpeed { get; set; }
    public static float acceleration { get; set; }
    public static float mutationRate { get; set; }
    /* Model for the driving cars; CAN BE NULL
     * If it's null, the program will autogenerate
     * simple cars, and apply the prefabbed material
     * defined in the Track Manager.
     */
    public static GameObject carModel { get; set; }
    public static Font defFont { get; set; }
    public static string af { get; set; }

    public static void SetDefaultValues()
    {
        // The seed is the current millisecond plus the current second, so it ranges from 0 to
        // 1058.
        Random.InitState(System.DateTime.Now.Millisecond + System.DateTime.Now.Second);

        randomValues = new List<int>();
        int i = 0;
        while(i++ < RAND_BUFSIZ)
            randomValues.Add(Random.Range(-RAND_VARIANCE, RAND_VARIANCE));

        carModel = Resources.Load<GameObject>("TestAICar");

        if((defFont = Resources.Load<Font>("defFont")) == null)
        {
            Debug.Log("Failed to load font");
        }

        totalRacers = 30; 
        totalEvolvers = 2;
        maxSpeed = 20.0f;
        acceleration = 2.0f;
        mutationRate = 0.025f;
        isSet = true;
        af = "tanh";
    }

    public static float GetRandomValue()
    {
        // Takes the oldest entry and appends a fresh one, which keeps the buffer at 1000 values;
        // an entry of 2500 becomes 0.25, and results lie in [-1, 0.9999].
        float ret = (float)randomValues[0] / RAND_VARIANCE;
        randomValues.RemoveAt(0);
        randomValues.Add(Random.Range(-RAND_VARIANCE, RAND_VARIANCE));
        return ret;
    }
    
    /// <summary>
    /// Performs the same draw as GetRandomValue, repeated vals times.
    /// </summary>
    public static float[] GetRandomValues(int vals)
    {
        float[] ret = new float[vals];
        for(int i = 0; i < vals; i++)
        {
            ret[i] = (float)randomValues[0] / RAND_VARIANCE;
            randomValues.RemoveAt(0);
            randomValues.Add(Random.Range(-RAND_VARIANCE, RAND_VARIANCE));
        }
        return ret;
    }
}
