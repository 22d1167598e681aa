/*
 * Returns to the main menu after 120 seconds or on the first key press, whichever comes first.
 */
using UnityEngine;

public class Credits : MonoBehaviour 
{
    private void Start()
    {
        Invoke("toMainMenu", 120f);
    }
    
    private void Update()
    {
        if (Input.anyKeyDown)
        {
            this.toMainMenu();
        }
    }
    private void toMainMenu()
    {
        CancelInvoke("toMainMenu");
        Application.LoadLevel("main_menu");
    }
}
