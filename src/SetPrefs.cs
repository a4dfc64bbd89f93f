/*
 * Copies the values from the settings widgets into PreferenceValues when called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPrefs : MonoBehaviour
{
    public GameObject numberOfCars, mutationRate, actFunc, Engine;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdatePrefs()
    {
        PreferenceValues.af = actFunc.GetComponent<Dropdown>().captionText.text;
        PreferenceValues.acceleration = Engine.GetComponent<Slider>().value;
        // The slider gives a percentage, so 10 is stored as 0.1.
        PreferenceValues.mutationRate = mutationRate.GetComponent<Slider>().value / 100;
        // The car count goes into totalRacers, truncated toward zero, so 29.7 becomes 29.
        PreferenceValues.totalRacers = (int) (numberOfCars.GetComponent<Slider>().value);
    }
}
