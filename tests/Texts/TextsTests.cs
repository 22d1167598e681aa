/*
 * Checks that localized texts follow the active language: a label's text follows its key, and a
 * text's font follows the language's font name. A tip of the day must come from a list of keys.
 * Each test starts from the first-start save and runs one frame so the components set their text.
 * The label tests then switch language and read the result at once, with no further frame.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TextsTests
	{
		[Fact]
		public void aLabelShowsItsKeysTextAndFollowsTheLanguage()
		{
			TestSetup.firstStart();
			GameObject label = new GameObject("label");
			tk2dTextMesh text = label.AddComponent<tk2dTextMesh>();
			label.AddComponent<LocalizationText>().localizationKey = "Music";
			// One frame lets the component fill the text from its key, and the starting language
			// gives the English text.
			Engine.Step(Engine.FrameTime);
			Assert.Equal("Music", text.text);

			// No step follows ChangeLanguage, so the label must update within the call itself, and
			// so must a later changeText.
			LanguageManager.Instance.ChangeLanguage("de");
			Assert.Equal("Musik", text.text);
			label.GetComponent<LocalizationText>().changeText("sure_exit");
			Assert.Equal("Willst du das Spiel wirklich beenden?", text.text);
			LanguageManager.Instance.ChangeLanguage("en");
			Assert.Equal("Do you really want to quit?", text.text);
		}

		[Fact]
		public void aTextTakesTheFontOfTheLanguage()
		{
			TestSetup.firstStart();
			tk2dFontData latin = new GameObject("latin").AddComponent<tk2dFontData>();
			tk2dFontData german = new GameObject("german").AddComponent<tk2dFontData>();
			GameObject label = new GameObject("label");
			tk2dTextMesh text = label.AddComponent<tk2dTextMesh>();
			LocalizationMultiTypeText multi = label.AddComponent<LocalizationMultiTypeText>();
			// fontNames and fontsData pair up by index. "en" is in neither list, yet the test
			// expects the latin font at the start and after switching back to "en".
			multi.fontNames = new[] { "ru", "de" };
			multi.fontsData = new[] { latin, german };
			Engine.Step(Engine.FrameTime);
			Assert.Same(latin, text.font);

			LanguageManager.Instance.ChangeLanguage("de");
			Assert.Same(german, text.font);
			LanguageManager.Instance.ChangeLanguage("en");
			Assert.Same(latin, text.font);
		}

		[Fact]
		public void theTipOfTheDayIsOneOfTheList()
		{
			TestSetup.firstStart();
			GameObject tip = new GameObject("advice");
			RandomAdvance advance = tip.AddComponent<RandomAdvance>();
			advance.adviceText = tip.AddComponent<tk2dTextMesh>();
			advance.adviceList = new[] { "hunger", "sleep", "markers" };
			Engine.Step(Engine.FrameTime);
			// The pick is random, so the test only asks that the shown text be the text of one of
			// the three keys.
			Assert.Contains(advance.adviceText.text, new[] {
				"Advice: Eat before you go upstairs: hunger eats your health.",
				"Advice: Sleeping at home heals you, but it makes you hungry.",
				"Advice: Hold Space to see everything you can use in a room." });
		}
	}
}
