using UnityEngine;

/// <summary>
/// Used to control anything with moving parts.
/// </summary>
public abstract class CarController : MonoBehaviour {
    public float fitness { get; set; }

    public float motorForce;
    public float steerForce;
    public float brakeForce;

    public WheelCollider fRWheel;
    public WheelCollider fLWheel;
    public WheelCollider bRWheel;
    public WheelCollider bLWheel;
    public Brain brain;

    /// <summary>
    /// Our usable values that equivalate to turning left and right.
    /// </summary>
    public float h;
    /// <summary>
    /// Our usable values that equivalate to forward and backward motion.
    /// </summary>
    public float v;

    protected virtual void Start()
    {
        brain = new Brain();
        fitness = 0;
    }

    /// <summary>
    /// Drive comes from the rear wheels and steering from the front wheels.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        bRWheel.motorTorque = v;
        bLWheel.motorTorque = v;
        fRWheel.steerAngle = h;
        fLWheel.steerAngle = h;

        if (Input.GetKey(KeyCode.Space))
        {
            bRWheel.brakeTorque = brakeForce;
            bLWheel.brakeTorque = brakeForce;
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            bRWheel.brakeTorque = 0;
            bLWheel.brakeTorque = 0;
        }

        // A zero throttle always holds the brakes on, and any throttle releases them unless Space
        // is down.
        if (v == 0)
        {
            bRWheel.brakeTorque = brakeForce;
            bLWheel.brakeTorque = brakeForce;
        }
        else if (!Input.GetKey(KeyCode.Space))
        {
            bRWheel.brakeTorque = 0;
            bLWheel.brakeTorque = 0;
        }
    }

    /// <summary>
    /// A disabled car is frozen in place so that it does not roll while the others race.
    /// </summary>
    protected void OnDisable()
    {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    protected void OnEnable()
    {
        GetComponent<Rigidbody>().isKinematic = false;
    }

    protected void OnCollisionEnter(Collision collision)
    {
        // Hitting a wall disables the controller, which marks the car as finished.
        if (collision.gameObject.tag == "Wall")
        {
            GetComponent<CarController>().enabled = false;
        }
    }
}
