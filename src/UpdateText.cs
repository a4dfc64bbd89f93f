/*
 * Makes sure the object has a Text at 30-point size and starts it at generation 0; the static
 * label lets any code set the text without a reference.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpdateText : MonoBehaviour
{
    [SerializeField]
    private string defText;
    private const int FONT_SIZE = 30;
    /// <summary>
    /// The field is static, so all instances share it, and TextUpdate writes to whichever instance
    /// woke last.
    /// </summary>
    private static Text label;

    void Awake()
    {
        if ((label = GetComponent<Text>()) == null)
        {
            Debug.Log("Adding text component");
            label = gameObject.AddComponent<Text>();
        }
        label.fontSize = FONT_SIZE;
        TextUpdate(0.ToString());
    }

    public static void TextUpdate(string newText, bool atStart = true)
    {
        if(atStart)
            label.text = "Generation: " + newText;
        else
            label.text = newText;
    }
}
