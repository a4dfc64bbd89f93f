/*
 * Runs the race loop for one track. Start sets up the checkpoints and cars, then each physics step
 * has CarManager score the cars. When every car has stopped, it waits trackTimeOut more steps,
 * then breeds the next generation and shows its number. Only one instance may exist; GetNextCar
 * reaches its CarManager through a static reference.
 */
using UnityEngine;

public class TrackManager : MonoBehaviour
{
    private static TrackManager onlyMe = null;
    TrackSpawner trackSpawner;
    CarManager carManager;

    public RaceCar bestActiveCar;
    TopologyDisplayHandler topMap;

    [SerializeField]
    private GameObject pauseMenu;

    private static bool gamePaused = false;
    private static int genNum;
    bool needRestart = false;
    bool restarting = false;
    int trackTimeOut = 100;

    void Awake()
    {
        if (!PreferenceValues.isSet)
        {
            PreferenceValues.SetDefaultValues();
        }

        // Objects on layer 9 do not collide with each other.
        Physics.IgnoreLayerCollision(9, 9);
        Time.timeScale = 1f;
    }

    void Start()
    {
        if (onlyMe != null)
        {
            throw new System.ArgumentException("Woh! There can't be two of me.");
        }

        trackSpawner = new TrackSpawner();
        carManager = new CarManager();
        onlyMe = this;

        // These are statics, so they keep values between scene loads unless reset here.
        gamePaused = restarting = needRestart = false;
        genNum = 0;
        trackTimeOut = carManager.INITIAL_TTL;

        pauseMenu = Instantiate(pauseMenu);
        pauseMenu.SetActive(false);
        carManager.SetCheckpoints(trackSpawner.SetupCheckpoints(GetComponentsInChildren<Checkpoint>()));
        bestActiveCar = carManager.SpawnCars(PreferenceValues.totalRacers, trackSpawner.startPoint, trackSpawner.startRotation);
    }

    void Update()
    {
        
        if(!gamePaused && Input.GetButtonDown("Pause"))
        {
            pauseMenu.SetActive(true);
        }
    }

    void FixedUpdate()
    {
        if (!restarting)
        {
            if (!needRestart)
            {
                needRestart = carManager.CheckCarPositions(ref bestActiveCar);
            }
            else if (needRestart)
            {
                // Post-decrement: with trackTimeOut 100, the restart fires on the 102nd step after
                // the one on which every car had stopped.
                if (trackTimeOut-- < 0)
                {
                    Restart();
                }
            }
        }
        
    }

    /// <summary>
    /// restarting blocks scoring in FixedUpdate during the rebreed; the timeout is restored for the
    /// next generation.
    /// </summary>
    void Restart()
    {
        restarting = true;
        trackTimeOut = carManager.INITIAL_TTL;
        carManager.Restart();
        UpdateText.TextUpdate(++genNum + "", true);
        restarting = needRestart = false;
    }

    public static bool SetPause(bool pauseVal)
    {
        gamePaused = pauseVal;
        return gamePaused;
    }

    public static RaceCar GetNextCar(int index)
    {
        return onlyMe.carManager.GetNextCar(index);
    }
}
