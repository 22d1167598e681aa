/*
 * Runs the PC main menu: it wires the buttons, shows nested menus under one submenu object, and
 * starts a new game or loads a saved one. Awake and Start set up language, saves and achievements,
 * then show Continue only if the room_objects table has rows. A new game passes through an
 * optional confirmation, the difficulty menu and the mods menu. Then SavesManager begins a new
 * save and a loading overlay fades in, and once its black layer is shown the cutscene scene loads.
 * Continue instead waits for the overlay's loading image and then loads the House scene
 * asynchronously.
 */
using System.Collections;
using UnityEngine;

public class UI_PC_MainMenu : MonoBehaviour {
    public tk2dUIItem newGameButton;
    public tk2dUIItem continueButton;
    public tk2dUIItem exitButton;
    public tk2dUIItem settingsButton;
    public tk2dUIItem livestreamButton;
    public tk2dUIItem cloudButton;
    public tk2dUIItem cutscenesButton;
    public tk2dUIItem creditsButton;

    public GameObject preloadOverlay;
    public GameObject submenu;

    private AsyncOperation asyncl;
    private string sceneName;
    private tk2dTextMesh loadingText;

    /// <summary>
    /// Chooses which branch overlayShowed takes once the loading overlay is shown.
    /// </summary>
    private bool isNewGame = false;
    private bool isCanContinue;

    /// <summary>
    /// Holds "new_game", "exit" or "livestream_menu"; onYesSureMenu acts only on the first two.
    /// </summary>
    private string sureState;

    private void Awake() {
        SavesManager.getI.checkDbVersion();
        checkLang();
        PerksManager.getI.dontAddNewPerks();
    }

    private void checkLang() {
        LanguageManager.Instance.ChangeLanguage(SettingsManager.getI.lang);
    }

    private void Start() {
        SelvolioAchievementsManager.getI.checkIfUserHasAchievementsInDB();
        SelvolioAchievementsManager.getI.init();
        SelvolioAchievementsManager.getI.syncWithDb();

        EnemiesManager.getI.currentGameplaySpeed = 1f;

        DbManager.instance.flush();

        creditsButton.OnUp += toCredits;
        newGameButton.OnUp += onNewGameButtonClicked;
        continueButton.OnUp += onContinueButtonClicked;
        exitButton.OnUp += onExitButtonClicked;
        livestreamButton.OnUp += onLivestreamButtonClicked;
        cloudButton.OnUp += onCloudButton;

        if (cutscenesButton != null)
        cutscenesButton.OnUp += onCutscenesButtonClicked;

        checkForContinue();

        settingsButton.OnUp += showSettingsMenu;

        // The shared confirmation menu is subscribed once here, unlike the difficulty and mods
        // menus, which are subscribed each time they open.
        submenu.transform.FindChild("sure_menu").GetComponent<UI_PC_SureMenu>().onNo_evnt += onNoSureMenu;
        submenu.transform.FindChild("sure_menu").GetComponent<UI_PC_SureMenu>().onYes_evnt += onYesSureMenu;
    }

    private void checkForContinue() {
        var rooms = DbManager.instance.fetch("room_objects");
        // Any saved row counts as a game to continue. With none, New Game skips the confirmation.
        if (rooms.Count > 0) {
            isCanContinue = true;
            continueButton.gameObject.SetActive(true);
        } else {
            isCanContinue = false;
            continueButton.gameObject.SetActive(false);
        }
    }

    private void onNewGameButtonClicked() {
        if (isCanContinue) {
            showSureNewGameMenu();
        } else {
            askDifficultLevel();
        }
    }

    private void showSureNewGameMenu() {
        submenu.SetActive(true);

        submenu.transform.FindChild("sure_menu").gameObject.SetActive(true);
        sureState = "new_game";
        submenu.transform.FindChild("sure_menu").FindChild("header").GetComponent<LocalizationText>().changeText("sure_new_game");
    }

    private void onNoSureMenu(UI_PC_SureMenu sureMenu) {
        submenu.transform.FindChild("sure_menu").gameObject.SetActive(false);
        submenu.gameObject.SetActive(false);
    }

    private void onYesSureMenu(UI_PC_SureMenu sureMenu) {
        switch (sureState) {
            case "new_game":
                askDifficultLevel(sureMenu);
                break;
            case "exit":
                exit();
                break;
        }
    }

    /// <summary>
    /// sureMenu is null when there is no save to overwrite or when coming back from the mods menu.
    /// Otherwise the confirmation is hidden first.
    /// </summary>
    private void askDifficultLevel(UI_PC_SureMenu sureMenu = null) {
        if (sureMenu != null)
            sureMenu.gameObject.SetActive(false);

        submenu.SetActive(true);
        submenu.transform.FindChild("hard_level_menu").gameObject.SetActive(true);

        // These handlers are added on every opening, so both close paths remove both of them.
        // Without that, reopening the menu would run each handler more than once.
        submenu.transform.FindChild("hard_level_menu").GetComponent<UI_PC_DifficultyLevelMenu>().onYes_evnt += difficultyLevelChoosed;
        submenu.transform.FindChild("hard_level_menu").GetComponent<UI_PC_DifficultyLevelMenu>().onNo_evnt += difficultyMenuClosed;
    }

    private void difficultyMenuClosed(UI_PC_DifficultyLevelMenu menu) {
        menu.gameObject.SetActive(false);
        menu.onYes_evnt -= difficultyLevelChoosed;
        menu.onNo_evnt -= difficultyMenuClosed;

        submenu.transform.FindChild("sure_menu").gameObject.SetActive(false);
        submenu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the submenu holder is hidden here. askMods hides the difficulty menu itself and shows
    /// the holder again with the mods menu.
    /// </summary>
    private void difficultyLevelChoosed(UI_PC_DifficultyLevelMenu menu) {
        menu.onYes_evnt -= difficultyLevelChoosed;
        menu.onNo_evnt -= difficultyMenuClosed;
        submenu.gameObject.SetActive(false);

        askMods(menu);
    }

    private void askMods(UI_PC_DifficultyLevelMenu menu) {
        if (menu != null)
            menu.gameObject.SetActive(false);

        submenu.SetActive(true);
        submenu.transform.FindChild("mods").gameObject.SetActive(true);

        submenu.transform.FindChild("mods").GetComponent<UI_PC_ModsMenu>().onYes_evnt += modeChoosed;
        submenu.transform.FindChild("mods").GetComponent<UI_PC_ModsMenu>().onNo_evnt += modeMenuClosed;
    }

    private void modeChoosed(UI_PC_ModsMenu menu) {
        menu.onYes_evnt -= modeChoosed;
        menu.onNo_evnt -= modeMenuClosed;
        submenu.gameObject.SetActive(false);

        newGame();
    }

    /// <summary>
    /// Cancelling the mods menu returns to the difficulty menu, not to the main buttons.
    /// </summary>
    private void modeMenuClosed(UI_PC_ModsMenu menu) {
        menu.gameObject.SetActive(false);
        menu.onYes_evnt -= modeChoosed;
        menu.onNo_evnt -= modeMenuClosed;

        submenu.transform.FindChild("sure_menu").gameObject.SetActive(false);
        submenu.gameObject.SetActive(false);

        askDifficultLevel();
    }

    private void newGame() {
        // Resets this PlayerPrefs flag to the string "False" for the new save.
        PlayerPrefs.SetString("doctor_wear_taked", "False");

        hideAllButtons();

        isNewGame = true;

        SavesManager.getI.beginNewGame();
        // Only onBlackShowed_evnt is subscribed, so the overlay stops after its black layer and
        // overlayBlackShowed takes over.
        UI_PreloadOverlay overlay = UI_PreloadOverlay.add(UI_PreloadOverlayTypes.LOADING);
        overlay.onBlackShowed_evnt += overlayBlackShowed;
    }

    private void onContinueButtonClicked() {
        isNewGame = false;
        // Only onShowed_evnt is subscribed here, so the overlay goes on to fade in its loading
        // image before overlayShowed runs.
        UI_PreloadOverlay overlay = UI_PreloadOverlay.add(UI_PreloadOverlayTypes.LOADING);
        overlay.onShowed_evnt += overlayShowed;
    }

    private void onLivestreamButtonClicked() {
        showLivestreamMenu();
    }

    private void showLivestreamMenu() {
        submenu.SetActive(true);
        submenu.transform.FindChild("livestream_menu").gameObject.SetActive(true);
        submenu.transform.FindChild("livestream_menu").GetComponent<UI_LivestreamMenu>().onClose_evnt += closeLivestreamMenu;
        sureState = "livestream_menu";
    }

    private void closeLivestreamMenu(UI_LivestreamMenu livestreamMenu) {
        submenu.transform.FindChild("livestream_menu").GetComponent<UI_LivestreamMenu>().onClose_evnt -= closeLivestreamMenu;
        livestreamMenu.gameObject.SetActive(false);
        submenu.SetActive(false);
    }

    /// <summary>
    /// The number received is shown with a percent sign after the localized "Random generation"
    /// text.
    /// </summary>
    private void onFloorGenerated(int numOfGeneratedFloors) {
        loadingText.text = LanguageManager.Instance.GetTextValue("Random generation") +
             ": " + numOfGeneratedFloors + "%";
        loadingText.Commit();
    }

    private void onAllDataGenerated(RandomDataGenerator dataGenerator) {
        RandomDataGenerator.instance.onFloorGenerated_evnt -= onFloorGenerated;
        RandomDataGenerator.instance.onAllGenerated_evnt -= onAllDataGenerated;
        loadGameplayScene();
    }

    /// <summary>
    /// For a new game, the overlay's other handler and coroutines are stopped, and the cutscene
    /// showcase scene loads with cutsceneForShow set to start_1. When isNewGame is false nothing
    /// else happens here.
    /// </summary>
    private void overlayBlackShowed(UI_PreloadOverlay overlay) {
        overlay.onBlackShowed_evnt -= overlayBlackShowed;

        if (isNewGame) {
            overlay.onShowed_evnt -= overlayShowed;
            overlay.StopAllCoroutines();

            CutscenesManager.getI.setCurrentCutscene("end_1");
            CutscenesManager.getI.cutsceneForShow = "start_1";
            CutscenesManager.getI.isShowcaseMode = false;
            CutscenesManager.getI.isEnd = false;
            Application.LoadLevelAsync("CutscenesShowcase");
        }
    }

    private void overlayShowed(UI_PreloadOverlay overlay) {
        overlay.onShowed_evnt -= overlayShowed;

        // loadingText is assigned here, so loadGameplayScene and onFloorGenerated depend on this
        // method having run first.
        loadingText = overlay.transform.FindChild("loading").FindChild("texts")
            .FindChild("loading_txt").GetComponent<tk2dTextMesh>();

        if (isNewGame) {
            loadingText.text = LanguageManager.Instance.GetTextValue("Random generation") + ": 1%";
            loadingText.Commit();
            // Starts random data generation. Progress updates the loading text through
            // onFloorGenerated, and onAllDataGenerated removes both handlers and loads the
            // gameplay scene.
            RandomDataGenerator.instance.generateData(14);
            RandomDataGenerator.instance.onFloorGenerated_evnt += onFloorGenerated;
            RandomDataGenerator.instance.onAllGenerated_evnt += onAllDataGenerated;
        } else {
            loadGameplayScene();
        }
    }

    private void loadGameplayScene() {
        loadingText.text = LanguageManager.Instance.GetTextValue("Loading") + "...";
        loadingText.Commit();
        sceneName = "House";
        // The loadScene coroutine reads sceneName, so sceneName is set first.
        StartCoroutine("loadScene");
    }

    private void onExitButtonClicked() {
        submenu.transform.FindChild("sure_menu").gameObject.SetActive(true);
        submenu.transform.FindChild("sure_menu").FindChild("header").GetComponent<LocalizationText>().changeText("sure_exit");
        sureState = "exit";
        submenu.gameObject.SetActive(true);
    }

    private void onCutscenesButtonClicked()
    {
        submenu.transform.FindChild("cutscenes_menu").gameObject.SetActive(true);
        submenu.gameObject.SetActive(true);

        submenu.transform.FindChild("cutscenes_menu").GetComponent<UI_PC_CutscenesMenu>().onBack_evnt += closeCutscenesMenu;
    }

    private void closeCutscenesMenu(UI_PC_CutscenesMenu menu)
    {
        menu.onBack_evnt -= closeCutscenesMenu;

        menu.gameObject.SetActive(false);
        // The menu was found as a direct child of submenu, so its parent is the submenu holder,
        // which is hidden too.
        menu.transform.parent.gameObject.SetActive(false);
    }

    private void exit() {
        Application.Quit();
    }

    /// <summary>
    /// Hides four main buttons during loading; the livestream, cloud, cutscenes and credits buttons
    /// keep their state.
    /// </summary>
    private void hideAllButtons() {
        exitButton.gameObject.SetActive(false);
        continueButton.gameObject.SetActive(false);
        newGameButton.gameObject.SetActive(false);
        settingsButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Polls the async load each frame until it is done. The yielded value only makes the coroutine
    /// wait one frame.
    /// </summary>
    private IEnumerator loadScene() {
        asyncl = Application.LoadLevelAsync(sceneName);
        asyncl.priority = 0;

        while (!asyncl.isDone) {
            yield return Time.deltaTime;
        }
    }

    private void showSettingsMenu()
    {
        submenu.SetActive(true);
        submenu.transform.FindChild("prefs_menu").gameObject.SetActive(true);
        submenu.transform.FindChild("prefs_menu").GetComponent<UI_PC_PrefsMenu>().onClose_evnt += closeSettingsMenu;
    }

    private void closeSettingsMenu(UI_PC_PrefsMenu prefsMenu)
    {
        submenu.transform.FindChild("prefs_menu").GetComponent<UI_PC_PrefsMenu>().onClose_evnt -= closeSettingsMenu;
        submenu.transform.FindChild("prefs_menu").gameObject.SetActive(false);
        submenu.SetActive(false);
    }

    private void toCredits() {
        Application.LoadLevel("Credits");
    }

    private void onCloudButton()
    {
        submenu.transform.FindChild("cloud").gameObject.SetActive(true);
        submenu.gameObject.SetActive(true);
        submenu.transform.FindChild("cloud").GetComponent<GloudSyncAgent>().onClose_evnt += closeCloudMenu;
    }

    private void closeCloudMenu(GloudSyncAgent agent)
    {
        submenu.transform.FindChild("cloud").GetComponent<GloudSyncAgent>().onClose_evnt -= closeCloudMenu;
        submenu.transform.FindChild("cloud").gameObject.SetActive(false);
        submenu.gameObject.SetActive(false);
    }
}
