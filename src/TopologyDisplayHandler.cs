/*
 * Shows the best car's network weights in a panel that the Tab key toggles. DisplayTopo turns the
 * weight array into one coloured string per neuron, grouped by layer. FillTextBoxes then copies
 * those strings into the Text components under each node image, so node image i shows layer i and
 * its j-th Text shows neuron j.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopologyDisplayHandler : MonoBehaviour
{
    [SerializeField]
    private const string lightBlue = "<color=#00ffffff>", lightRed = "<color=#ff8e8eff>";
    public Image[] nodes;
    public List<List<string>> topoStrings;
    public GameObject child, instrut;

    // Start is called before the first frame update
    void Start()
    {
        topoStrings = new List<List<string>>();
        child.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The else keeps a single key press from hiding and then showing the panel again in the
        // same frame.
        if(child.activeInHierarchy == true && Input.GetKeyDown(KeyCode.Tab))
        {
            child.SetActive(false);
        }
        else if (child.activeInHierarchy == false && Input.GetKeyDown(KeyCode.Tab))
        {
            child.SetActive(true);
        }

    }

    public void DisplayTopo(CarController car)
    {
        topoStrings.Clear();
        //Print out weights
        for(int i = 0; i < car.brain.weights.Length; i++)
        {
            topoStrings.Add(new List<string>());
            for (int j = 0; j < car.brain.weights[i].Length; j++)
            {
                string toAdd = string.Empty;
                for(int k = 0; k < car.brain.weights[i][j].Length; k++)
                {
                    float val = car.brain.weights[i][j][k];

                    string col;
                    if (val >= 0)
                        col = lightBlue;
                    else
                        col = lightRed;
                    string str = val.ToString();
                    // Cuts the text to six characters, so -0.123456 shows as -0.123 in red and 0.5
                    // stays 0.5.
                    if (str.Length > 6)
                        str = str.Substring(0, 6);
                    str = (col + str + "</color>");
                    toAdd += str;
                    toAdd += "\n";
                }
                topoStrings[i].Add(toAdd);
            }
        }
        FillTextBoxes();
    }

    public void FillTextBoxes()
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            Text[] txts = nodes[i].GetComponentsInChildren<Text>();
            for (int j = 0; j < txts.Length; j++)
            {
                // There must be at least as many layers as node images, and at least as many
                // neurons as Text children, or the index throws.
                txts[j].text = topoStrings[i][j];
            }
        }
    }
}
