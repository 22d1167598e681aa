/*
 * On Awake it records whether the game runs windowed and, if the screen is narrower than 1024
 * pixels, switches to the first listed mode at least that wide; Start then stores the windowed
 * size in settings as strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResolutionChecker : MonoBehaviour {

    /// <summary>
    /// Keeps the modes of Screen.resolutions with width 1024 or more, in their listed order.
    /// </summary>
    private Resolution[] GetCorrectResolutions()
    {
        List<Resolution> correctResolutions = new List<Resolution>();
        Resolution[] resolutions = Screen.resolutions;
        for (int a = 0; a < resolutions.Length; a++)
        {
            if(resolutions[a].width >= 1024)
            correctResolutions.Add(resolutions[a]);
        }

        return correctResolutions.ToArray();
    }

    public void Awake()
    {        
        SettingsManager.getI.isWindowed = !Screen.fullScreen;
        bool isWindowed = SettingsManager.getI.isWindowed;

        Resolution[] resolutions = GetCorrectResolutions();
        if (resolutions.Length > 0 && Screen.width < 1024)
        { 
            // Passes the inverse of isWindowed as the fullscreen flag, so the current mode is
            // kept.
            Screen.SetResolution(resolutions[0].width, resolutions[0].height, !isWindowed); 
        }

    }

    public void Start()
    {
       
        // Only windowed mode stores the current screen size.
        if (SettingsManager.getI.isWindowed)
        {
            SettingsManager.getI.resolutionWidth = Screen.width.ToString();
            SettingsManager.getI.resolutionHeight = Screen.height.ToString();
        }
    }
}
