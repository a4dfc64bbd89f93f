/*
 * Drives the car from the Vertical and Horizontal axes, scaled by motorForce and steerForce.
 */
using UnityEngine;

/// <summary>
/// used by a player.
/// </summary>
public class PlayerMovement : CarController
{
    /// <summary>
    /// Leaves out base.Start, so no Brain is created.
    /// </summary>
    protected override void Start()
    {
    }

    protected override void FixedUpdate()
    {
        v = Input.GetAxis("Vertical") * motorForce;
        h = Input.GetAxis("Horizontal") * steerForce;

        base.FixedUpdate();
    }
}
