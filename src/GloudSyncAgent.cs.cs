/*
 * Holds the cloud panel's windows, buttons, texts and wheel for CloudButton to show, hide and
 * hook, and raises onClose_evnt when the panel is asked to close, passing itself so a listener can
 * tell which panel closed.
 */
using UnityEngine;
using System;

public class GloudSyncAgent : MonoBehaviour 
{
    public event Action<GloudSyncAgent> onClose_evnt;
    
    public tk2dUIItem backButton;    
    public GameObject syncWindow;
    public tk2dUIItem startSyncBtn;
    public tk2dUIItem enterCodeBtn;
    public tk2dUIItem desyncButton;
    public tk2dTextMesh statusTxt;

    public GameObject syncSuccessWindow;
    public tk2dTextMesh codeTxt;
    public tk2dTextMesh timerTxt;

    public GameObject errorWindow;
    public tk2dTextMesh errorTxt;

    public GameObject enterCodeWindow;
    public tk2dUITextInput codeInput;
    public tk2dUIItem codeInputOkButton;

    public GameObject offlineWindow;
    public GameObject connectedWindow;
    public GameObject askWindow;

    public tk2dUIItem keepLocalBtn;
    public tk2dUIItem getFromCloudBtn;

    public GameObject wheel;

    /// <summary>
    /// Raises the event only when it has subscribers, so calling this with no listener does
    /// nothing.
    /// </summary>
    public void onBackButtonPressed()
    {
        if (onClose_evnt != null)
        {
            onClose_evnt(this);
        }
    }
}
