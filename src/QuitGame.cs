/*
 * Provides a public parameterless method that quits the running application.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour {

    public void Quit()
    {
        Application.Quit();
    }
}
