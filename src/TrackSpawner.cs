using UnityEngine;

public class TrackSpawner {

    /// <summary>
    /// Starting position for cars
    /// </summary>
    public Vector3 startPoint;
    /// <summary>
    /// Starting rotation for cars
    /// </summary>
    public Quaternion startRotation;
    /// <summary>
    /// For cameras to find the start.
    /// </summary>
    public Transform startTransform;
    
    /// <summary>
    /// Total distance of this track
    /// </summary>
    public float trackLength { get; private set; }

    /// <summary>
    /// Checkpoints come back sorted by ID and scored. Cars start one unit above checkpoint 0,
    /// facing checkpoint 1, so at least two checkpoints are required.
    /// </summary>
    public Checkpoint[] SetupCheckpoints(Checkpoint[] checkpoints)
    {
        checkpoints = SortCheckpoints(checkpoints);
        checkpoints = CalculateRewards(checkpoints);
        startPoint = checkpoints[0].transform.position + new Vector3(0, 1, 0);
        startRotation = Quaternion.LookRotation(checkpoints[1].transform.position - startPoint);
        return checkpoints;
    }

    /// <summary>
    /// Swaps each checkpoint into the slot its ID names, then rescans the same slot. IDs must
    /// run from 0 to Length-1 with no gaps or repeats: a gap sends the index out of range and a
    /// repeat swaps the same two slots forever.
    /// </summary>
    private Checkpoint[] SortCheckpoints(Checkpoint[] checkpoints)
    {
        for (int i = 0; i < checkpoints.Length; i++)
        {
            int newindex = checkpoints[i].checkpointID;
            if (i != newindex)
            {
                Checkpoint temp = checkpoints[newindex];
                checkpoints[newindex] = checkpoints[i];
                checkpoints[i] = temp;
                // The slot is scanned again until the checkpoint its ID names has landed in it.
                i--;
            }
        }
        return checkpoints;
    }
    /// <summary>
    /// Calculates the reward at each checkpoint.
    /// </summary>
    /// <param name="checkpoints"></param>
    private Checkpoint[] CalculateRewards(Checkpoint[] checkpoints)
    {
        // Checkpoint 0 stays at distance 0. Each later checkpoint adds the straight-line length of
        // its leg.
        for (int i = 1; i < checkpoints.Length; i++)
        {
            checkpoints[i].disToLast = Vector3.Distance( checkpoints[i].transform.position, checkpoints[i-1].transform.position );
            checkpoints[i].disToStart = checkpoints[i].disToLast + checkpoints[i - 1].disToStart;
        }

        trackLength = checkpoints[checkpoints.Length - 1].disToStart;

        for (int i = 1; i < checkpoints.Length; i++)
        {
            // Each leg's reward is its share of the total length, so the rewards add up to 1. For
            // example, legs of 30 and 70 give 0.3 and 0.7.
            checkpoints[i].completeReward = checkpoints[i].disToLast / trackLength;
            checkpoints[i].rewardFromStart = checkpoints[i-1].rewardFromStart + checkpoints[i].completeReward;
        }
        return checkpoints;
    }
}
