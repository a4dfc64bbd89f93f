/*
 * Switches the view between a list of fixed cameras and one car-mounted camera, enabling one at a
 * time and giving it the MainCamera tag. The static methods act through the single instance stored
 * in Start, so Start must run before any of them is called. Each frame, Update reads input and
 * counts down a frame delay between switches. While the car camera is on and the player has not
 * taken it over, Update also moves the camera to a new best car. SetBestCar, called while cars are
 * scored, moves the highlight outline and the topology display to the leading car and requests
 * that move.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraManager : MonoBehaviour
{
    public Camera carCam;
    //currTag is a static but that means any and all values are shared for all instances
    private const string MAIN_CAM = "MainCamera";
    /// <summary>
    /// Can be set in the editor; when empty, Start fills it with the overhead camera first and then
    /// every secondary camera.
    /// </summary>
    public List<Camera> mainCams;

    /// <summary>
    /// Holds the tag of whichever camera now carries MainCamera, so that camera gets its own tag
    /// back when it is switched away from.
    /// </summary>
    private static string currTag = null;
    private bool canSwitch = true;
    private bool camOnCar = false;
    private bool playerCamOnCar = false;
    private bool shouldSwitch = true;
    /// <summary>
    /// Number of frames between switches; camDelay only counts down while switching is enabled.
    /// </summary>
    private const int DELAY_MAX = 10;
    private int camDelay = DELAY_MAX;
    private int camIndex = 0;
    private static CameraManager instance;
    private static RaceCar bestCar;
    private static RaceCar selectedCar;
    private TopologyDisplayHandler topMap;

    // Use this for initialization
    void Start()
    {
        // Only the first CameraManager to start becomes the instance the static methods use.
        if (instance == null)
        {
            instance = this;
        }


        if (mainCams.Count == 0)
        {
            mainCams = new List<Camera>();
            Camera cam = GameObject.FindGameObjectWithTag("overhead_cam").GetComponent<Camera>();
            mainCams.Add(cam);

            var secondary = GameObject.FindGameObjectsWithTag("secondary_cams");
            foreach (var sec in secondary)
            {
                mainCams.Add(sec.GetComponent<Camera>());
            }
        }

        carCam = GameObject.FindGameObjectWithTag("car_cam").GetComponent<Camera>();
        carCam.enabled = false;
        foreach (var item in mainCams)
        {
            item.enabled = false;
        }

        // camIndex starts at 0, so the first main camera is the one shown at start.
        mainCams[camIndex].enabled = true;
        currTag = mainCams[camIndex].tag;
        mainCams[camIndex].tag = MAIN_CAM;

        if (topMap == null)
        {
            topMap = FindObjectOfType<TopologyDisplayHandler>();
        }
    }

    void Update()
    {
        ControlCheck();
        if (canSwitch && camDelay > 0)
            camDelay--;
        // Automatic follow needs the delay expired, a follow request from SetBestCar, the car
        // camera on, and no player-chosen car.
        if (camDelay <= 0 && canSwitch && shouldSwitch && camOnCar && !playerCamOnCar)
        {
            SwitchCarCam();
            camDelay = DELAY_MAX;
        }
    }

    void ControlCheck()
    {
        // From a player-chosen car this hands the camera back to the best car; from a fixed camera
        // it clears the delay so SwitchMainCam(0) goes straight to the first camera.
        if (Input.GetButtonDown("Refocus"))
        {
            if (playerCamOnCar)
            {
                playerCamOnCar = false;
                selectedCar = bestCar;
                SwitchCarCam();
            }
            else if (!camOnCar)
            {
                camDelay = 0;
                SwitchMainCam(0);
            }
        }
        else if (Input.GetButtonDown("SwitchCarCam"))
        {
            // The first press mounts the camera on the best car; later presses step through cars
            // in ranking order, e.g. index 3 of 10 goes to 4 and index 9 wraps to 0.
            if(camOnCar)
                playerCamOnCar = true;
            if (!playerCamOnCar)
            {
                selectedCar = bestCar;
                SwitchCarCam();
            }
            else
            {
                selectedCar = TrackManager.GetNextCar(selectedCar.carIndex);
                SwitchCarCam(selectedCar.car.gameObject);
            }
        }
        else if (Input.GetButtonDown("SwitchTrackCam"))
        {
            // Cancels any pending automatic follow before stepping to the next fixed camera.
            shouldSwitch = false;
            SwitchMainCam(-1);
        }

    }

    public static void SwitchMainCam(int index = -1)
    {
        // -1 means the camera after the current one; the modulo below wraps it, so with 3 cameras
        // index 2 moves to 0.
        if(index == -1)
        {
            index = instance.camIndex + 1;
        }
        // Requests made while disabled or inside the delay window are dropped, not queued.
        if (instance.canSwitch && instance.camDelay <= 0)
        {
            // Leaving the car camera restores its tag and makes the best car the selected car
            // again.
            if (instance.camOnCar)
            {
                instance.camOnCar = false;
                instance.playerCamOnCar = false;
                selectedCar = bestCar;
                instance.carCam.enabled = false;
                instance.carCam.tag = currTag;
            }
            else
            {
                instance.mainCams[instance.camIndex].tag = currTag;
                instance.mainCams[instance.camIndex].enabled = false;
            }
            instance.camIndex = index = index % instance.mainCams.Count;

            instance.mainCams[instance.camIndex].enabled = true;
            currTag = instance.mainCams[instance.camIndex].tag;
            instance.mainCams[instance.camIndex].tag = MAIN_CAM;
            instance.camDelay = DELAY_MAX;
        }
    }

    /// <summary>
    /// With no car given it uses the best car. The camera is parented to the car and placed at that
    /// car's child named CamPos, so each car model needs that child. The first call also takes the
    /// MainCamera tag from the active fixed camera; later calls only move the camera. Clearing
    /// shouldSwitch makes automatic follow wait for the next SetBestCar.
    /// </summary>
    private static void SwitchCarCam(GameObject car = null)
    {
        if (car == null)
        {
            car = bestCar.car.gameObject;
        }
        Debug.Log("Switch to " + car.gameObject.name);

        if (instance.canSwitch)
        {
            if (!instance.camOnCar)
            {
                instance.camOnCar = true;
                instance.mainCams[instance.camIndex].tag = currTag;
                instance.mainCams[instance.camIndex].enabled = false;
                instance.carCam.enabled = true;
                currTag = instance.carCam.tag;
                instance.carCam.tag = MAIN_CAM;
                instance.carCam.transform.SetParent(car.transform);
                instance.carCam.transform.localPosition = car.transform.Find("CamPos").localPosition;
                instance.carCam.transform.localRotation = car.transform.Find("CamPos").localRotation;
                instance.shouldSwitch = false;
            }
            else
            {
                instance.carCam.transform.SetParent(car.transform);
                instance.carCam.transform.localPosition = car.transform.Find("CamPos").localPosition;
                instance.carCam.transform.localRotation = car.transform.Find("CamPos").localRotation;
            }
        }
    }

    /// <summary>
    /// If the camera is following automatically, selectedCar changes and shouldSwitch asks Update
    /// to move the camera once the delay allows.
    /// </summary>
    public static void SetBestCar(RaceCar car)
    {
        // On the first call bestCar is still null; the exception from reading it is caught so the
        // new car is still set.
        try
        {
            if (bestCar.car != null)
            {
                bestCar.car.GetComponent<Outline>().enabled = false;
            }            
        }
        catch
        { }
        
        bestCar = car;
        if(selectedCar == null)
        {
            selectedCar = bestCar;
        }
        if (instance.camOnCar && !instance.playerCamOnCar)
        {
            selectedCar = bestCar;
            instance.shouldSwitch = true;
        }

        bestCar.car.GetComponent<Outline>().enabled = true;
        instance.topMap.DisplayTopo(car.car);
    }

    /// <summary>
    /// Disable and Enable gate all switching and pause the delay countdown; before Start has set
    /// the instance they do nothing.
    /// </summary>
    public static void Disable()
    {
        if (instance != null)
        {
            instance.canSwitch = false;
        }
    }

    public static void Enable()
    {
        if(instance != null)
        {
            instance.canSwitch = true;
        }
    }

    private static System.Collections.IEnumerator CarCamSwitch(GameObject car)
    {
        yield return new WaitForSeconds(0.5f);
        instance.carCam.transform.SetParent(car.transform);
        instance.carCam.transform.localPosition = car.transform.Find("CamPos").localPosition;
        instance.carCam.transform.localRotation = car.transform.Find("CamPos").localRotation;
        instance.shouldSwitch = false;   
    }
}
