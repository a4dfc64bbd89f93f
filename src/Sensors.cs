/*
 * Casts five rays of length sensorLength from the front of the car and returns a 0 or 1 hit flag
 * for each ray as the brain's input. Slot 2 is the centre straight ray, slot 3 the right-offset
 * straight ray and slot 4 the right-offset angled ray. Slot 1 is the left-offset straight ray and
 * slot 0 the left-offset ray angled the other way.
 */
using UnityEngine;

public class Sensors : MonoBehaviour {

	public Vector3 sensorStartPosition;
	public float sensorLength = 3f;
	public Vector3 frontSensorPosition = new Vector3(0f, .2f, 1.05f);
	public float frontSideSensorPosition = 0.5f;
	public float frontSensorAngle = 30;
	public Vector3 centerSensor = new Vector3(0,0,0);
	public Vector3 rightSensor = new Vector3(0,0,0);
	public Vector3 leftSensor = new Vector3(0,0,0);

	void Start () 
	{
		
	}
	
	void FixedUpdate () 
	{
	}

    public float[] Sense()
    {
        sensorStartPosition = transform.position;
        sensorStartPosition += transform.forward * frontSensorPosition.z;
        sensorStartPosition += transform.up * frontSensorPosition.y;
        RaycastHit hit;
        float[] inputs = new float[5];
        if (Physics.Raycast(sensorStartPosition, transform.forward, out hit, sensorLength))
        {
            Debug.DrawLine(sensorStartPosition, hit.point);
            inputs[2] = 1;
        }

        // Moves the origin right by frontSideSensorPosition for the two right-side rays.
        sensorStartPosition += transform.right * frontSideSensorPosition;
        if (Physics.Raycast(sensorStartPosition, transform.forward, out hit, sensorLength))
        {
            Debug.DrawLine(sensorStartPosition, hit.point);
            inputs[3] = 1;
        }

        // The ray is turned by frontSensorAngle about the car's up axis, toward the right.
        if (Physics.Raycast(sensorStartPosition, Quaternion.AngleAxis(frontSensorAngle, transform.up) * transform.forward, out hit, sensorLength))
        {
            Debug.DrawLine(sensorStartPosition, hit.point);
            inputs[4] = 1;
        }

        // Subtracting twice the offset moves the origin from the right point to the same distance
        // left of centre.
        sensorStartPosition -= transform.right * frontSideSensorPosition * 2;
        if (Physics.Raycast(sensorStartPosition, transform.forward, out hit, sensorLength))
        {
            Debug.DrawLine(sensorStartPosition, hit.point);
            inputs[1] = 1;
        }

        if (Physics.Raycast(sensorStartPosition, Quaternion.AngleAxis(-frontSensorAngle, transform.up) * transform.forward, out hit, sensorLength))
        {
            Debug.DrawLine(sensorStartPosition, hit.point);
            inputs[0] = 1;
        }

        return inputs;
    }
}
