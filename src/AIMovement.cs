using UnityEngine;

/// <summary>
/// used by ML agents.
/// </summary>
public class AIMovement : CarController
{
    float delayCounter = 0f;
    float[] inputs;
    public float sensorDelay = 4;

    protected override void Start()
    {
        base.Start();
        gameObject.GetComponent<Rigidbody>().centerOfMass += new Vector3(0.0f, -.5f, -.2f);
    }

    /// <summary>
    /// The brain runs once every sensorDelay physics steps, and the last outputs are held in
    /// between. The equality test needs sensorDelay to be a whole number.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (delayCounter == sensorDelay)
        {
            inputs = brain.FeedForward(GetComponent<Sensors>().Sense());
            // Acceleration scales with motorForce squared and the engine setting.
            v = inputs[0] * motorForce * motorForce * PreferenceValues.acceleration;  //acceleration
            h = inputs[1] * steerForce; //steering
            delayCounter = 0;

        }
        delayCounter++;




        base.FixedUpdate();
    }
}
