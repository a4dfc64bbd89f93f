using UnityEngine;

/// <summary>
/// Track waypoint. Its reward fields are filled in by TrackSpawner after Awake has zeroed them.
/// </summary>
public class Checkpoint : MonoBehaviour {
    [SerializeField]
    bool placedByDev = false;
    /// <summary>
    /// Distance between the center of the object and the edge of 
    /// its render.
    /// </summary>
    public float captureDistance { get; private set; }
    /// <summary>
    /// Distance to the previous checkpoint.
    /// </summary>
    public float disToLast { get; set; }
    /// <summary>
    /// Max reward for completing this checkpoint.
    /// </summary>
    public float completeReward { get; set; }
    /// <summary>
    /// Reward needed to be at this checkpoint.
    /// </summary>
    public float rewardFromStart { get; set; }
    public float disToStart { get; set; }
    /// <summary>
    /// If checkpoints should display or not.
    /// </summary>
    public bool display { get; private set; }
    /// <summary>
    /// ID of this checkpoint.
    /// </summary>
    public int checkpointID;
    private static int nextCheckpointID = 0;

    /// <summary>
    /// Used to display this checkpoint.
    /// </summary>
    private Renderer physicalPoint;

    void Awake()
    {
        if ((physicalPoint = GetComponent<Renderer>()) == null)
        {
            Debug.Log("<color=yellow>Warning:</color> Render never set for checkpoints." , gameObject);
        }
        captureDistance = gameObject.transform.localScale.x;
        // A fixed radius replaces the scale-based value from the line before.
        captureDistance = 3.5f;
        Vector3 offsetDis = transform.position + new Vector3(captureDistance, 0, 0);
        for (int i = 0; i < 400; i += 45)
        {
            Debug.DrawRay(transform.position, (Quaternion.Euler(0, i, 0) * offsetDis).normalized * captureDistance, Color.red, 10f);
        }

        // Checkpoints placed by hand keep their serialized ID. All others take IDs in Awake order,
        // and that ID becomes their index on the track.
        if (!placedByDev)
        {
            checkpointID = nextCheckpointID++;

        }

        rewardFromStart = completeReward = disToLast = disToStart = 0;
    }

    void OnDestroy()
    {
        // The track is unloading, so the next track's checkpoints number from 0 again.
        nextCheckpointID = 0;
    }

    void Update()
    {

    }

    /// <summary>
    /// Returns reward 0 - complete reward with linear function.
    /// </summary>
    /// <param name="currpos"> Position of the car </param>
    /// <returns></returns>
    public float PercentComplete(float currpos)
    {
        // Distance is measured to this checkpoint. For example, with disToLast 10, a distance of 4
        // and a reward of 0.2, the result is 0.12. A distance larger than disToLast gives a
        // negative value.
        return (disToLast - currpos) / disToLast * completeReward;
    }

    /// <summary>
    /// Toggle if this checkpoint is visible or not.
    /// </summary>
    public void ToggleDisplay()
    {
        display = !display;
        physicalPoint.enabled = display;
    }
#region Testing
    public void ChecpointInfo()	//Debug purpose
    {
        Debug.Log("Checkpoint " + checkpointID + ": rewardFromStart: " + rewardFromStart +
            " disToLast: " + disToLast + " completeReward: " + completeReward);
    }

    public void Test_CheckpointOrder(Checkpoint[] checkpoints)	//Debug purpose
    {
        foreach (var checkpoint in checkpoints)
        {
            Debug.Log("Checkpoint: " + checkpoint.checkpointID + " Has reward: " + checkpoint.rewardFromStart + " And disToLast: "
                + checkpoint.disToLast + " And complete reward " + checkpoint.completeReward);
        }
    }
#endregion
}
