/*
 * Loads the Login scene by its AppScenes index when its public method is called.
 */
using UnityEngine;

public class TestScript : MonoBehaviour {
    public void FUCKME()
    {
        Application.LoadLevel((int)AppScenes.Login);
    }
}
