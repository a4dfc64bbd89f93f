/*
 * Each frame, drives the engine and steering sliders from the current best car's inputs and shows
 * the name of the chosen activation function.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutputTextManager : MonoBehaviour
{
    public GameObject tm, af;
    private GameObject eng, steer;
    // Start is called before the first frame update
    void Start()
    {
        eng = GameObject.Find("EngineSlider");
        steer = GameObject.Find("SteeringSlider");
        af = GameObject.Find("ActivationFunction");
    }

    // Update is called once per frame
    void Update()
    {
        // Dividing each input by its maximum force scales it to the force limit; for example, v =
        // 10 with motorForce = 20 sets the slider to 0.5.
        eng.GetComponent<Slider>().value = 
            tm.GetComponent<TrackManager>().bestActiveCar.car.v / tm.GetComponent<TrackManager>().bestActiveCar.car.motorForce;
        steer.GetComponent<Slider>().value = 
            tm.GetComponent<TrackManager>().bestActiveCar.car.h / tm.GetComponent<TrackManager>().bestActiveCar.car.steerForce;
        af.GetComponent<Text>().text = "Activation Function: " + PreferenceValues.af;
    }
}
