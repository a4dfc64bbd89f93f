/*
 * Finds the TrackManager on the object tagged Track at start. SaveBestCar writes the best active
 * car's network to "<car name>.txt" in the working folder: the activation function's name, then
 * one line a neuron with its incoming weights, a blank line between layers.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class SaveNN : MonoBehaviour
{
    public TrackManager tm;
    // Start is called before the first frame update
    void Start()
    {
        tm = GameObject.FindGameObjectWithTag("Track").GetComponent<TrackManager>();
    }

    public void SaveBestCar()
    {
        CarController car = tm.bestActiveCar.car;
        List<string> lines = new List<string> { car.brain.AFType };
        for (int i = 0; i < car.brain.weights.Length; i++)
        {
            if (i > 0)
                lines.Add("");
            foreach (float[] neuron in car.brain.weights[i])
                lines.Add(string.Join(" ", neuron.Select(w => w.ToString(CultureInfo.InvariantCulture))));
        }
        System.IO.File.WriteAllLines(car.name + ".txt", lines);
    }
}
