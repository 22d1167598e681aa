/*
 * Builds the main menu and its panels by hand as named GameObjects, wires each component's public
 * fields to those children, and returns the component for the tests to click. child is the base of
 * every helper here; button and text add one component to a fresh child. levelButton and
 * cutsceneButton also add the sub-children their panels carry. mainMenu keeps its root inactive
 * until its buttons and panels are in place, and activates it last.
 */
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Builds the objects of the main-menu scene the way the menu code finds them.
	/// </summary>
	static class MenuObjects
	{
		/// <summary>
		/// With a null parent the object stays at the scene root. Passing active false creates it
		/// inactive, which holds back Awake and OnEnable of components added afterwards until the
		/// object or its parent is activated.
		/// </summary>
		public static GameObject child(string name, Transform parent, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			go.SetActive(active);
			return go;
		}

		public static tk2dUIItem button(string name, Transform parent)
		{
			return child(name, parent).AddComponent<tk2dUIItem>();
		}

		public static tk2dTextMesh text(string name, Transform parent)
		{
			return child(name, parent).AddComponent<tk2dTextMesh>();
		}

		/// <summary>A difficulty or close button: its label "text" and its sprite "back".</summary>
		static tk2dUIItem levelButton(string name, Transform parent)
		{
			tk2dUIItem item = button(name, parent);
			// Besides the label and the sprite, each level button carries a UI_PC_ClickZone.
			item.gameObject.AddComponent<UI_PC_ClickZone>();
			text("text", item.transform);
			child("back", item.transform).AddComponent<tk2dSprite>();
			return item;
		}

		public static UI_PC_DifficultyLevelMenu difficultyMenu(Transform parent, bool active)
		{
			// The level buttons are named level_0, level_1, level_3 and level_4 for easy, normal,
			// hard and hardcore; the new-game test relies on level_1 being the one that stores
			// difficulty 1.
			UI_PC_DifficultyLevelMenu menu = child("hard_level_menu", parent, active).AddComponent<UI_PC_DifficultyLevelMenu>();
			menu.levelEasyButton = levelButton("level_0", menu.transform);
			menu.levelNormalButton = levelButton("level_1", menu.transform);
			menu.levelHardButton = levelButton("level_3", menu.transform);
			menu.levelHardcoreButton = levelButton("level_4", menu.transform);
			menu.closeButton = levelButton("close", menu.transform);
			menu.tutorialCheckbox = child("tutorial", menu.transform).AddComponent<tk2dUIToggleControl>();
			return menu;
		}

		public static UI_PC_PrefsMenu prefsMenu(Transform parent, bool active)
		{
			// Each text, arrow button and checkbox of the prefs panel is made a child of it and
			// assigned to the matching field.
			UI_PC_PrefsMenu menu = child("prefs_menu", parent, active).AddComponent<UI_PC_PrefsMenu>();
			Transform t = menu.transform;
			menu.musicTxt = text("music_txt", t);
			menu.soundsTxt = text("sounds_txt", t);
			menu.musicLeftBtn = button("music_left", t);
			menu.musicRightBtn = button("music_right", t);
			menu.soundsLeftBtn = button("sounds_left", t);
			menu.soundsRightBtn = button("sounds_right", t);
			menu.resolutionText = text("resolution_txt", t);
			menu.resolutionLeftButton = button("resolution_left", t);
			menu.resolutionRightButton = button("resolution_right", t);
			menu.windowedCheckbox = child("windowed", t).AddComponent<tk2dUIToggleControl>();
			menu.markersCheckbox = child("markers", t).AddComponent<tk2dUIToggleControl>();
			menu.saveButton = button("save", t);
			menu.closeButton = button("close", t);
			return menu;
		}

		/// <summary>The gallery's buttons are named after their cutscenes; each has "icon" and "locked".</summary>
		public static UI_PC_CutscenesMenu cutscenesMenu(Transform parent, bool active)
		{
			// The five gallery buttons are named start_1 and end_1 to end_4, matching the names of
			// their cutscenes.
			UI_PC_CutscenesMenu menu = child("cutscenes_menu", parent, active).AddComponent<UI_PC_CutscenesMenu>();
			menu.startOne = cutsceneButton("start_1", menu.transform);
			menu.endOne = cutsceneButton("end_1", menu.transform);
			menu.endTwo = cutsceneButton("end_2", menu.transform);
			menu.endThree = cutsceneButton("end_3", menu.transform);
			menu.endFour = cutsceneButton("end_4", menu.transform);
			menu.closeButton = button("close", menu.transform);
			return menu;
		}

		static tk2dUIItem cutsceneButton(string name, Transform parent)
		{
			tk2dUIItem item = button(name, parent);
			item.gameObject.AddComponent<BoxCollider>();
			child("icon", item.transform);
			child("locked", item.transform);
			return item;
		}

		/// <summary>
		/// The main menu with its buttons and the inactive "submenu" holding every panel it opens.
		/// </summary>
		public static UI_PC_MainMenu mainMenu()
		{
			// The root is created inactive so UI_PC_MainMenu only wakes once its buttons and
			// submenu are assigned.
			GameObject root = child("main_menu", null, false);
			UI_PC_MainMenu menu = root.AddComponent<UI_PC_MainMenu>();
			Transform t = root.transform;
			menu.newGameButton = button("new_game", t);
			menu.continueButton = button("continue", t);
			menu.exitButton = button("exit", t);
			menu.settingsButton = button("settings", t);
			menu.livestreamButton = button("livestream", t);
			menu.cloudButton = button("cloud", t);
			menu.cutscenesButton = button("cutscenes", t);
			menu.creditsButton = button("credits", t);

			// The submenu and each panel under it start inactive; the tests expect clicks to
			// switch them on and close buttons to switch the submenu back off.
			GameObject submenu = child("submenu", t, false);
			menu.submenu = submenu;
			Transform s = submenu.transform;

			UI_PC_SureMenu sure = child("sure_menu", s, false).AddComponent<UI_PC_SureMenu>();
			sure.yesButton = button("yes", sure.transform);
			sure.noButton = button("no", sure.transform);
			// The header text also gets LocalizationText; the tests read the question the sure
			// panel writes into it.
			text("header", sure.transform).gameObject.AddComponent<LocalizationText>();

			// The difficulty and prefs panels come from the same public helpers the tests can call
			// on their own, here as hidden children of the submenu.
			difficultyMenu(s, false);

			UI_PC_ModsMenu mods = child("mods", s, false).AddComponent<UI_PC_ModsMenu>();
			mods.yesButton = button("yes", mods.transform);
			mods.noButton = button("no", mods.transform);

			prefsMenu(s, false);

			UI_LivestreamMenu livestream = child("livestream_menu", s, false).AddComponent<UI_LivestreamMenu>();
			livestream.closeButton = button("close", livestream.transform);
			livestream.connectButton = button("connect", livestream.transform);

			// The cloud panel gets no children here; the menu test only checks that it becomes
			// active.
			child("cloud", s, false).AddComponent<GloudSyncAgent>();
			cutscenesMenu(s, false);

			// Activating the root last wakes the menu and its active children, while the inactive
			// panels stay asleep until shown.
			root.SetActive(true);
			return menu;
		}
	}
}
