/*
 * Plays one of five Spine cutscenes chosen by CutscenesManager.cutsceneForShow, destroys the other
 * four skeletons, applies a language skin and starts the matching sound event. Outside showcase
 * mode each ending unlocks its cutscene, and end_2 and end_3 also unlock an achievement. From one
 * second in, a key press skips. Skipping and the animation's End event both lead to
 * onCutsceneEnded. That handler either goes back to the main menu (or quits after end_3) or shows
 * a loading overlay, runs random floor generation with percentage progress and then loads the
 * House scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class CutscenesShowcase : MonoBehaviour {

	
	/// <summary>
	/// Parallel to systemLangs: the same index pairs a system language code with a skin name.
	/// </summary>
	private string[] realLangs = new string[]{"RU", "ENG", "BRA", "CHI", "FRA", "GER", "ITA", "JAP", "KOR", "POL", "SPA", "TUR"}; 
	private string[] systemLangs = new string[]{"ru", "en", "pt-BR", "zh-CHS", "fr", "de", "it", "ja", "ko", "pl", "es", "tr"}; 

    /// <summary>
    /// Linear search of systemLangs, returning the skin at the matching index or an empty string
    /// when no code matches, e.g. "pt-BR" is at index 2 and gives "BRA".
    /// </summary>
    private string getrealNameBySystemName(string systemName)
    {
		string value = string.Empty;
		for (int i=0; i<systemLangs.Length; i++)
		{
			if (systemLangs[i] == systemName)
			{
				value = realLangs[i];
				break;
			}
		}
		return value;
    }

	public SkeletonAnimation startOne;
	public SkeletonAnimation endOne;
	public SkeletonAnimation endTwo;
	public SkeletonAnimation endThree;
	public SkeletonAnimation endFour ;

	private tk2dTextMesh loadingText;
	private string sceneName;

	/// <summary>
	/// Set by letSkip one second after Start and cleared once the cutscene ends, so keys pressed
	/// before then are ignored.
	/// </summary>
	private bool isCanSkip;

	private SkeletonAnimation anim;

	private void Start()
	{
		string cutsceneForShow = CutscenesManager.getI.cutsceneForShow;
        // The mode flags are read before the switch because the unlock calls inside it depend on
        // isShowcase.
        this.isShowcase = CutscenesManager.getI.isShowcaseMode;
        this.isEnd = CutscenesManager.getI.isEnd;
		switch (cutsceneForShow)
		{
		     case "start_1":
			 Destroy(this.endOne.gameObject);
			 Destroy(this.endTwo.gameObject);
			 Destroy(this.endThree.gameObject);
			 Destroy(this.endFour.gameObject);
			 this.anim = this.startOne;
			 break;
			
		     case "end_1":
			 Destroy(this.startOne.gameObject);
			 Destroy(this.endTwo.gameObject);
			 Destroy(this.endThree.gameObject);
			 Destroy(this.endFour.gameObject);
			 this.anim = this.endOne;
             if (!this.isShowcase)
             {
                 CutscenesManager.getI.unlockCutscene("end_1");
             }
			 break;

		        case "end_2":
			 Destroy(this.startOne.gameObject);
			 Destroy(this.endOne.gameObject);
			 Destroy(this.endThree.gameObject);
			 Destroy(this.endFour.gameObject);
			 this.anim = endTwo;
             if (!this.isShowcase)
             {
                 SelvolioAchievementsManager.getI.achievementUnlocked("achievement_7");
                 CutscenesManager.getI.unlockCutscene("end_2");
             }
			 break;
		        case "end_3":
			 Destroy(this.startOne.gameObject);
			 Destroy(this.endOne.gameObject);
			 Destroy(this.endTwo.gameObject);
			 Destroy(this.endFour.gameObject);
			 this.anim = endThree;
             if (!this.isShowcase)
             {
                 SelvolioAchievementsManager.getI.achievementUnlocked("achievement_8");
                 CutscenesManager.getI.unlockCutscene("end_3");
             }
			 break;
		        case "end_4":
			 Destroy(this.startOne.gameObject);
			 Destroy(this.endOne.gameObject);
			 Destroy(this.endTwo.gameObject);
			 Destroy(this.endThree.gameObject);
			 this.anim = endFour;
             if (!this.isShowcase)
             {
                 CutscenesManager.getI.unlockCutscene("end_4");
             }
			 break;
		}
        // end_4 gets no language skin and plays the same sound event in every language; the other
        // cutscenes use the skin for the current language.
        if (cutsceneForShow != "end_4")
		{
			this.anim.initialSkinName = getrealNameBySystemName(LanguageManager.Instance.language);
			// Reset is called after initialSkinName is set so the rebuilt skeleton picks up that
			// skin.
			this.anim.Reset();
			this.anim.gameObject.SetActive(true);
			
			if (LanguageManager.Instance.language=="ru")
			{
				// Russian uses a separate sound event with a "_ru" suffix, e.g. "start_1_ru".
				GetComponent<EventSounds>().ReceiveEvent(cutsceneForShow + "_ru");
			}
			else
			{
				GetComponent<EventSounds>().ReceiveEvent(cutsceneForShow);
			}
		}
		else
		{
			this.anim.Reset();
			this.anim.gameObject.SetActive(true);
			GetComponent<EventSounds>().ReceiveEvent(cutsceneForShow);
		}

		Invoke("letSkip",1f);
		// When the animation finishes on its own, Spine's End event calls onCutsceneEnded.
		this.anim.state.End += onCutsceneEnded;
		
	}

    
	private void letSkip()
	{
		this.isCanSkip = true;
	}

	void Update()
	{
		if (this.isCanSkip && Input.anyKeyDown)
		{
			// Cleared before skipping so the skip runs once even if keys keep arriving.
			this.isCanSkip = false;
			this.skip();
		}
	}

	private void skip()
	{
		// The skeleton is destroyed and its sound stopped, then the end handler is called
		// directly; it does not read its state or track arguments.
		Destroy(this.anim.gameObject);
		GetComponent<EventSounds>().ReceiveEvent("stop");
        onCutsceneEnded(null,0);
	}

    private bool isShowcase;
    private bool isEnd;
	AsyncOperation asyncl;


	private void onCutsceneEnded(Spine.AnimationState state, int trackIndex)
	{
        // Showcase and ending return to the main menu (end_3 quits instead) after flushing the
        // database; the start cutscene generates floors and loads the game. Once it has ended
        // (even within its first second) a key no longer skips, so none of this runs twice.
        CancelInvoke("letSkip");
        this.isCanSkip = false;
        if (this.isShowcase || this.isEnd)
		{
            if (this.isEnd)
            {
                DbManager.instance.flush();
                if (CutscenesManager.getI.cutsceneForShow == "end_3")
                {
                    Application.Quit();
                    return;
                }
            }
			this.sceneName = "main_menu";
			StartCoroutine("loadScene");
        }
        else
        {
			this.loading();
		}
	}
	private void loading()
	{
		this.anim.state.End -= onCutsceneEnded;
		UI_PreloadOverlay overlay = UI_PreloadOverlay.add("loading");
		// Floor generation waits until the overlay reports it is fully shown.
		overlay.onShowed_evnt += overlayShowed;
	}

	private string randomGenerationText = string.Empty;
	private void overlayShowed(UI_PreloadOverlay overlay)
	{
        // The localized label is looked up once and cached for all progress updates.
        if (this.randomGenerationText == string.Empty)
        {
			this.randomGenerationText = LanguageManager.Instance.GetTextValue("Random generation");
        }
		overlay.onShowed_evnt -= overlayShowed;
		
		// The overlay must have a loading/texts/loading_txt child with a tk2dTextMesh.
		Transform loadingTransform = overlay.transform.FindChild("loading").FindChild("texts").FindChild("loading_txt");
		this.loadingText = loadingTransform.GetComponent<tk2dTextMesh>();
		this.loadingText.text = this.randomGenerationText + ": 1%";
		this.loadingText.Commit();
		
		RandomDataGenerator.instance.generateData(99);
		
		RandomDataGenerator.instance.onFloorGenerated_evnt += onFloorGenerated;
		RandomDataGenerator.instance.onAllGenerated_evnt += onAllDataGenerated;
	}
	
	private void onFloorGenerated(int numOfGeneratedFloors)
	{
		// The generated-floor count is shown directly as the percentage, e.g. 42 floors shows
		// "<label>: 42%".
		this.loadingText.text = this.randomGenerationText + ": " + numOfGeneratedFloors + "%";
		this.loadingText.Commit();
	}
	
	private void onAllDataGenerated(RandomDataGenerator dataGenerator)
	{
		// Both generator handlers are removed before the scene load so later generator events
		// don't reach this object.
		RandomDataGenerator.instance.onFloorGenerated_evnt -= onFloorGenerated;
		RandomDataGenerator.instance.onAllGenerated_evnt -= onAllDataGenerated;
		this.loadGameplayScene();
	}

	private void loadGameplayScene()
	{
		this.loadingText.text = LanguageManager.Instance.GetTextValue("Loading") + "...";
		this.loadingText.Commit();
		
		this.sceneName = "House";
		StartCoroutine("loadScene");
	}

	private IEnumerator loadScene()
	{
		// The coroutine polls every frame until the load finishes; Unity switches scenes on its
		// own when done.
		this.asyncl = Application.LoadLevelAsync(this.sceneName);
		this.asyncl.priority = 0;
		
		while (!this.asyncl.isDone)
		{
			// Yielding a non-instruction object such as a float just waits one frame.
			yield return Time.deltaTime;
		}
	}
    
    /// <summary>
    /// Both handlers ignore their argument: any focus change resumes all audio and any pause
    /// notification pauses it.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        MasterAudio.UnpauseEverything();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        MasterAudio.PauseEverything();
    }
}
