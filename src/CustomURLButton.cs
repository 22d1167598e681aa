/*
 * Opens customUrl in the system browser when the attached tk2d UI item is pressed down.
 */
using UnityEngine;

public class CustomURLButton : MonoBehaviour
{

    public string customUrl;
    
    // Use this for initialization
    void Start()
    {
        GetComponent<tk2dUIItem>().OnDown += gotoUrl;
    }

    private void gotoUrl() {
        Application.OpenURL(customUrl);
    }
}
