/*
 * Finds the TrackManager on the object tagged Track at start; SaveBestCar has no body.
 */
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

    }
}
