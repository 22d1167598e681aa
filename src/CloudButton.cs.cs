/*
 * Drives a cloud-save panel from events raised by the LBCloudSync singleton and from presses on
 * the buttons of a GloudSyncAgent panel. Every handler that changes the view calls hideAll first,
 * so one window shows at a time, then sets stateIcon to "wheel", "check" or "cross".
 * isWaitingForAnswer is shared state: hideAll sets it true, handlers that show a window the user
 * can act on set it false, and Update reads it each frame to show the back button or spin the
 * wheel. isOpenedByUser tells whether a real click opened the panel; when it is false, the success
 * and error paths close the panel on their own.
 */
using UnityEngine;

public class CloudButton : MonoBehaviour
{
    public GloudSyncAgent cloudMenu;
    public tk2dSprite stateIcon;

    /// <summary>
    /// Set true by onCloudButtonClick; code that opens the panel with SimulateClick sets it false
    /// right after, so that panel counts as opened by code.
    /// </summary>
    private bool isOpenedByUser = false;
    private int codeTime = 0;
    /// <summary>
    /// Starts true, so the wheel spins from the first frame until some answer arrives.
    /// </summary>
    private bool isWaitingForAnswer = true;
    
    void OnEnable()
    {
        // These nine subscriptions match the removals in OnDisable, so handlers only run while
        // this component is enabled.
        LBCloudSync.getInstance().onPingOk_event += onPingOk;
        LBCloudSync.getInstance().onPingError_event += onPingError;
        LBCloudSync.getInstance().onWasSynced += onSynced;
        LBCloudSync.getInstance().onSyncStartError += onStartSyncError;
        LBCloudSync.getInstance().onSyncStartSuccess += onStartSyncSuccess;
        LBCloudSync.getInstance().onAskWhichSaveToGet += showAskWindow;
        LBCloudSync.instance.onNotFoundCodeError += onCodeNotFound;
        LBCloudSync.instance.onSameIDCodeError += onSameId;
        LBCloudSync.instance.onNewSavesFromServer += onNewSavesFromServer;
    }

    void OnDisable()
    {
        // Unsubscribes only when an instance still exists; with none there is nothing to detach
        // from.
        if (LBCloudSync.instance != null)
        {
            LBCloudSync.instance.onPingOk_event -= onPingOk;
            LBCloudSync.instance.onPingError_event -= onPingError;
            LBCloudSync.instance.onWasSynced -= onSynced;
            LBCloudSync.instance.onSyncStartError -= onStartSyncError;
            LBCloudSync.instance.onSyncStartSuccess -= onStartSyncSuccess;
            LBCloudSync.instance.onAskWhichSaveToGet -= showAskWindow;
            LBCloudSync.instance.onNotFoundCodeError -= onCodeNotFound;
            LBCloudSync.instance.onSameIDCodeError -= onSameId;
            LBCloudSync.instance.onNewSavesFromServer -= onNewSavesFromServer;
        }
    }

	void Start () 
    {
        // Button hooks are added once here rather than in OnEnable, so they are not added again
        // when the object is re-enabled.
        GetComponent<tk2dUIItem>().OnUp += onCloudButtonClick;
        cloudMenu.startSyncBtn.OnUp += startSync;
        cloudMenu.enterCodeBtn.OnUp += openEnterCodeWindow;
        cloudMenu.codeInputOkButton.OnUp += onSendCodeButtonPressed;        
        cloudMenu.backButton.OnUp += onBackButtonPressed;
        cloudMenu.desyncButton.OnUp += stopSync;
        cloudMenu.keepLocalBtn.OnUp += keepLocalSaves;
        cloudMenu.getFromCloudBtn.OnUp += loadSavesFromCloud;
	}
	
    void onCloudButtonClick()
    {
        isOpenedByUser = true;
    }

    /// <summary>
    /// The sprite name also acts as the state; the wheel object is visible only for "wheel", so
    /// "check" and "cross" hide the spinner.
    /// </summary>
    void setState(string stateName)
    {
        stateIcon.SetSprite(stateName);
        cloudMenu.wheel.SetActive(stateName == "wheel");
    }

    /// <summary>
    /// A saved flag other than 1 means this device never synced, so the sync offer opens; otherwise
    /// the panel is opened by a simulated click and left waiting.
    /// </summary>
    void onPingOk()
    {
        if (PlayerPrefs.GetInt("LBCloud_was_synced") != 1)
        {
            showSyncWindow();
        }
        else
        {
            isWaitingForAnswer = true;
            GetComponent<tk2dUIItem>().SimulateClick();
            isOpenedByUser = false;
        }
    }

    void onPingError(string error)
    {
        hideAll();
        cloudMenu.offlineWindow.SetActive(true);
        isWaitingForAnswer = false;
    }

    /// <summary>
    /// Sets isWaitingForAnswer to true; callers that show an actionable window set it back to false
    /// after this call, so the order matters.
    /// </summary>
    void hideAll()
    {
        isWaitingForAnswer = true;
        cloudMenu.syncWindow.SetActive(false);
        cloudMenu.syncSuccessWindow.SetActive(false);
        cloudMenu.errorWindow.SetActive(false);
        cloudMenu.enterCodeWindow.SetActive(false);
        cloudMenu.offlineWindow.SetActive(false);
        cloudMenu.connectedWindow.SetActive(false);
        cloudMenu.askWindow.SetActive(false);
    }

    void showSyncWindow()
    {
        hideAll();
        isWaitingForAnswer = false;        
        cloudMenu.syncWindow.SetActive(true);

        // Once synced, the desync button and status text replace the enter-code button.
        if (PlayerPrefs.GetInt("LBCloud_was_synced") == 1)
        {
            cloudMenu.enterCodeBtn.gameObject.SetActive(false);
            cloudMenu.desyncButton.gameObject.SetActive(true);
            cloudMenu.statusTxt.gameObject.SetActive(true);
        }
        else
        {
            
            cloudMenu.enterCodeBtn.gameObject.SetActive(true);
            cloudMenu.desyncButton.gameObject.SetActive(false);
            cloudMenu.statusTxt.gameObject.SetActive(false);
        }
    }
    
    void startSync()
    {
        hideAll();
        // Sends the whole local save database as its XML text.
        LBCloudSync.getInstance().startSync(DbManager.instance.storage.OuterXml);        
    }

    void onStartSyncSuccess()
    {
        showSyncSuccessWindow();
    }

    void onStartSyncError(string error)
    {
        showError(error);
    }

    /// <summary>
    /// When the panel was not opened by the user, the error window is set up and the panel is
    /// closed at once through the agent's close event.
    /// </summary>
    void showError(string error)
    {       
        hideAll();
        isWaitingForAnswer = false;
        cloudMenu.errorWindow.SetActive(true);
        cloudMenu.errorTxt.text = error;
        cloudMenu.errorTxt.Commit();
        setState("cross");
        
        if (!isOpenedByUser)
        {
            cloudMenu.onBackButtonPressed();
        }
    }

    void showSyncSuccessWindow()
    {
        hideAll();
        isWaitingForAnswer = false;
        cloudMenu.syncSuccessWindow.SetActive(true);
        // Shows the code stored under "LBCloud_code"; Update counts down beside it.
        cloudMenu.codeTxt.text = PlayerPrefs.GetString("LBCloud_code");
        cloudMenu.codeTxt.Commit();
    }

    void openEnterCodeWindow()
    {
        hideAll();
        isWaitingForAnswer = false;
        cloudMenu.enterCodeWindow.SetActive(true);
    }
    
    /// <summary>
    /// The code is sent before hideAll; hideAll leaves isWaitingForAnswer true, so the wheel keeps
    /// spinning until a sync or error handler answers.
    /// </summary>
    void onSendCodeButtonPressed()
    {
        LBCloudSync.instance.ProcessCloudCode(cloudMenu.codeInput.Text);

        hideAll();
        setState("wheel");
    }

    void onCodeNotFound(string error)
    {
        showError(error);
    }

    void onSameId(string error)
    {
        showError(error);
    }

    /// <summary>
    /// If the success window is open it is kept, so the code and countdown stay visible; otherwise
    /// the sync window is shown.
    /// </summary>
    void onSynced()
    {
        if (!cloudMenu.syncSuccessWindow.activeInHierarchy)
        {
            hideAll();
            showSyncWindow();
        }

        isWaitingForAnswer = false;
        setState("check");
        

        // Simulates a back press when code opened the panel; from the sync window,
        // onBackButtonPressed then closes the panel.
        if (!isOpenedByUser)
        {
            cloudMenu.backButton.SimulateClick();
        }
    }

    /// <summary>
    /// Loads the server saves into DbManager, refreshes achievements, then loads the main_menu
    /// scene.
    /// </summary>
    void onNewSavesFromServer()
    {
        Debug.Log(LBCloudSync.instance.saveString);
        DbManager.instance.loadWithOutsideSaves(LBCloudSync.instance.saveString);
        SelvolioAchievementsManager.getI.checkIfUserHasAchievementsInDB();        
        if(SelvolioAchievementsManager.getI.isAuthenticated)
        {
            SelvolioAchievementsManager.getI.syncWithDb();
        }

        Application.LoadLevel("main_menu");
    }

    /// <summary>
    /// Opens the panel by a simulated click and asks which saves to keep; isWaitingForAnswer stays
    /// true from hideAll, so the back button is hidden until a choice is made.
    /// </summary>
    void showAskWindow()
    {
        GetComponent<tk2dUIItem>().SimulateClick();
        isOpenedByUser = false;
        hideAll();
        cloudMenu.askWindow.SetActive(true);
        setState("check");
    }

    void keepLocalSaves()
    {
        hideAll();
        LBCloudSync.instance.overwriteCloudSaves();
    }

    void loadSavesFromCloud()
    {
        hideAll();
        LBCloudSync.instance.overwriteWithCloudSaves();
    }

    /// <summary>
    /// Does nothing while the panel is inactive.
    /// </summary>
    void Update()
    {
        if (cloudMenu.gameObject.activeInHierarchy)
        {
            if (cloudMenu.syncSuccessWindow.activeInHierarchy)
            {
                // Seconds left are 300 minus the time since "LBCloud_time": 125 left gives
                // minutes 125/60 = 2 and seconds 5.
                int minutes = (300 - (LBCloudSync.GetDateTicksInSeconds() - PlayerPrefs.GetInt("LBCloud_time"))) / 60;
                int seconds = (300 - (LBCloudSync.GetDateTicksInSeconds() - PlayerPrefs.GetInt("LBCloud_time"))) % 60;

                // At exactly 0:00 the countdown ends and the view returns to the sync window.
                if (minutes == 0 && seconds == 0)
                {
                    hideAll();
                    showSyncWindow();
                }
                else
                {
                    // Pads seconds to two digits, showing 2:05 rather than 2:5.
                    cloudMenu.timerTxt.text = seconds < 10 ? minutes + ":0" + seconds : minutes + ":" + seconds;
                    cloudMenu.timerTxt.Commit();
                }
            }

            if (cloudMenu.enterCodeWindow.activeInHierarchy)
            {
                // Forces the typed code to upper case every frame.
                cloudMenu.codeInput.Text = cloudMenu.codeInput.Text.ToUpper();
            }

            cloudMenu.backButton.gameObject.SetActive(!isWaitingForAnswer);

            if (isWaitingForAnswer)
            {
                setState("wheel");
            }

            if (cloudMenu.wheel.activeInHierarchy)
            {
                // While the ask window shows, the wheel object stays active but its first two
                // children are hidden; otherwise "wheel_in" turns one degree each frame.
                if (cloudMenu.askWindow.activeInHierarchy)
                {
                    cloudMenu.wheel.transform.GetChild(0).gameObject.SetActive(false);
                    cloudMenu.wheel.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    cloudMenu.wheel.transform.GetChild(0).gameObject.SetActive(true);
                    cloudMenu.wheel.transform.GetChild(1).gameObject.SetActive(true);
                    cloudMenu.wheel.transform.FindChild("wheel_in").transform.Rotate(0, 0, -1);
                }                
            }
        }
    }

    /// <summary>
    /// Desyncs, then redraws the sync window, which now offers the enter-code button again.
    /// </summary>
    void stopSync()
    {
        LBCloudSync.Desync();
        setState("cross");
        hideAll();
        showSyncWindow();
    }

    /// <summary>
    /// Inner windows (enter code, success, error) step back to the sync window; from any other
    /// window the back press closes the whole panel.
    /// </summary>
    void onBackButtonPressed()
    {
        if (cloudMenu.enterCodeWindow.activeInHierarchy)
        {
            showSyncWindow();
        }
        else if (cloudMenu.syncSuccessWindow.activeInHierarchy)
        {
            showSyncWindow();
        }
        else if (cloudMenu.errorWindow.activeInHierarchy)
        {
            showSyncWindow();
        }
        else
        {
            cloudMenu.onBackButtonPressed();
        }
    }
}
