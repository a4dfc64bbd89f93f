/*
 * Component with empty Start and Update, so attaching it gives the object no behaviour.
 */
using UnityEngine;

public class CarWrapper : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
