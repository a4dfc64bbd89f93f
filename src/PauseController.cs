/*
 * Showing the pause menu freezes the simulation and hiding it resumes it, because the object's
 * enable and disable callbacks do the work; Resume only hides the menu.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
    [SerializeField]
    private GameObject quitConfirm;
    [SerializeField]
    private GameObject optionMenu;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        // A timeScale of zero stops physics and scaled time, and OnDisable puts it back to 1.
        Time.timeScale = 0.0f;
        CameraManager.Disable();
        TrackManager.SetPause(true);
    }

    private void OnDisable()
    {
        Time.timeScale = 1.0f;
        CameraManager.Enable();
        TrackManager.SetPause(false);
    }

    public void Resume()
    {
        gameObject.SetActive(false);
    }

    public void Options()
    {
        optionMenu.SetActive(true);
    }

    public void Quit()
    {
        Instantiate(quitConfirm);
        quitConfirm.GetComponent<QuitController>().LoadValues(gameObject);
    }
}
