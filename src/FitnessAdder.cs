/*
 * Trigger zone on the track that adds a fixed fitness to each object tagged car, only once per
 * object; the list remembers which objects have already been credited, so passing again adds
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class FitnessAdder : MonoBehaviour
{
    public float fitnessValue = 1.0f;
    private List<GameObject> unitList;

    // Start is called before the first frame update
    void Start()
    {
        unitList = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag == "car" && !unitList.Contains(collision.gameObject))//check for the child
        {
            unitList.Add(collision.gameObject);
            collision.gameObject.GetComponent<CarController>().brain.AddFitness(fitnessValue);
        }
    }
}
