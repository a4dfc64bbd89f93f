/*
 * Slider change handler that writes the slider's value, truncated to an integer, into a linked
 * Text object; for example, 7.9 displays as 7.
 */
using UnityEngine;
using UnityEngine.UI;


public class UpdateSliderText : MonoBehaviour
{
    public GameObject text;
    private GameObject slider;
    // Start is called before the first frame update
    void Start()
    {
        slider = gameObject;
    }
    
    public void UpdateText()
    {
        text.GetComponent<Text>().text = 
            ((int) slider.GetComponent<Slider>().value).ToString();
    }
}
