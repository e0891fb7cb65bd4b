using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }


    // Play button is clicked. Game starts. 
    public void PlayButtonClick ()
    {
        // Locked and hidden for play; Start unlocks the cursor again so the menu stays clickable.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;


        // On a first run, a Level1 start is sent through the intro scene; any other saved scene
        // loads directly.
        if (World.ctrl.firstRun && World.ctrl.scene == Scenes.level1)
        {
            World.ctrl.scene = Scenes.intro;
        }
        Debug.Log("Loading: " + World.ctrl.scene);
        SceneManager.LoadScene(World.ctrl.scene);
    }

    public void HelpButtonClick ()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        SceneManager.LoadScene(Scenes.intro);
    }

    public void CreditsButtonClick ()
    {
        SceneManager.LoadScene(Scenes.credits);
    }

    //Quit button is clicked. Game exits.
    public void QuitButtonClick()
    {
        Application.Quit();

        // For testing purposes only
        Debug.Log("Executed QuitButtonClick");
    }
}
