/*
 * Confirmation dialog that keeps the menu that opened it in a static field and holds the game
 * paused while it is shown. From there it quits the program, loads the main menu, or restores that
 * menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitController : MonoBehaviour
{
    private static GameObject callingMenu;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /* Pass the menu that called this method
     * as the first parameter.
     */ 
    public bool LoadValues(GameObject menu, bool disQuitProg = false)
    {
        callingMenu = menu;

        //Don't set it to active if a UI element isn't attached to gameobject running script
        if(gameObject != null && callingMenu != null)
        {
            // Hiding a pause menu runs its OnDisable, which resumes time and the camera, so the
            // pause steps that follow must come after this line.
            callingMenu.SetActive(false);
            CameraManager.Disable();
            TrackManager.SetPause(true);
            Time.timeScale = 0.0f;
            return true;
        }
        return false;
    }

    public void QuitProgram()
    {
        Application.Quit();
    }

    public void QuitToMain()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ReturnToCalling()
    {
        callingMenu.SetActive(true);
        Destroy(gameObject);
    }
}
