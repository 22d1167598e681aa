/*
 * Exercises the room-rules editor RandomRulesMaker and its preview RandomGenerator. The first test
 * loads a main point's rules for a chosen variant, edits a child point, saves, and reads the XML
 * rules file back. Because that file lives under Application.dataPath, its text is read first and
 * written back in finally. The second test checks that a preview shows one generated room and that
 * Space regenerates it.
 */
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RoomRulesToolsTests
	{
		/// <summary>
		/// The real rules file that the editor reads and writes.
		/// </summary>
		static readonly string rulesPath = Application.dataPath + "/random_editor/data/random_editor_data.xml";

		static RandomRulesMaker buildEditor(int roomMode)
		{
			GameObject editor = new GameObject("Random Rules Maker");
			RandomRulesMaker maker = editor.AddComponent<RandomRulesMaker>();
			// Mode 0 saves its points under //data/left, as the XPath used later in the first test
			// shows.
			maker.currentRoomMode = roomMode;
			maker.bg = new GameObject("bg").AddComponent<tk2dSprite>();
			maker.room = new GameObject("room").transform;
			return maker;
		}

		[Fact]
		public void editorShowsTheRoomKindsPointsAndWritesEditedPointsBack()
		{
			Engine.Reset();
			string original = File.ReadAllText(rulesPath);
			try
			{
				RandomRulesMaker maker = buildEditor(0);
				GameObject mainPoint = Object.Instantiate(Resources.Load("random_editor/point")) as GameObject;
				mainPoint.name = "main_point";
				mainPoint.transform.parent = maker.room;
				Transform mainVar = mainPoint.transform.Find("var");
				// The variant sprite name decides which rules checkPoint loads for this main
				// point; here it is desk.
				mainVar.GetComponent<tk2dSprite>().SetSprite("desk");

				// checkPoint sets the background, moves the variant to x = −120 and adds its child
				// points in the order on_desk, side, enemy.
				maker.checkPoint(mainPoint.GetComponent<RandomRulesMaker_Point>());
				Assert.Equal("bg3", maker.bg.CurrentSprite.name);
				Assert.Equal(-120f, mainVar.localPosition.x);
				Transform side = mainVar.Find("side");
				Assert.Equal("cupboard", side.Find("var").GetComponent<tk2dSprite>().CurrentSprite.name);
				Assert.NotNull(side.Find("var/on_top"));
				Assert.False(mainVar.Find("on_desk").GetComponent<RandomRulesMaker_Point>().canBeEmpty);
				Assert.Equal(3, mainVar.childCount);
				Assert.Equal(new[] { "on_desk", "side", "enemy" }, Enumerable.Range(0, mainVar.childCount).Select(i => mainVar.GetChild(i).name));

				// These position and can-be-empty changes are the values savePoint is expected to
				// write back.
				side.localPosition = new Vector3(140, 5, 0);
				side.GetComponent<RandomRulesMaker_Point>().canBeEmpty = false;
				maker.savePoint(mainPoint.GetComponent<RandomRulesMaker_Point>());

				XmlDocument saved = new XmlDocument();
				saved.Load(rulesPath);
				// The path runs room, main point, variant by name, then child point by name; the
				// edits land in its x and can_empty attributes.
				XmlNode sideData = saved.SelectSingleNode("//data/left/main_point/var[@name='desk']/point[@name='side']");
				Assert.Equal("140", sideData.Attributes["x"].Value);
				Assert.Equal("False", sideData.Attributes["can_empty"].Value);
				// The side point keeps its three variants after the save.
				Assert.Equal(3, sideData.SelectNodes("var").Count);
			}
			finally
			{
				// Writing the saved text back even when an assertion fails keeps the rules file
				// the same for other tests.
				File.WriteAllText(rulesPath, original);
			}
		}

		[Fact]
		public void previewShowsOneGeneratedRoomAndSpaceGeneratesAnother()
		{
			Engine.Reset();
			buildEditor(1);
			GameObject preview = new GameObject("preview");
			RandomGenerator generator = preview.AddComponent<RandomGenerator>();
			generator.bg = new GameObject("bg").AddComponent<tk2dSprite>();
			// The background starts inactive so the check below can show that generation turned it
			// on.
			generator.bg.gameObject.SetActive(false);
			generator.independentContainer = new GameObject("independent");
			Engine.Step(1f / 30);

			Assert.True(generator.bg.gameObject.activeSelf);
			Assert.StartsWith("bg", generator.bg.CurrentSprite.name);
			Assert.False(generator.independentContainer.activeSelf);
			string[] rightRoomMainObjects = { "sofa", "shelf", "dead_man", "pc_dialog", "last_pc", "storage_locker" };
			Assert.Contains(preview.transform.GetChild(0).GetComponent<tk2dSprite>().CurrentSprite.name, rightRoomMainObjects);
			// The first child is the room's main object and is tinted green.
			Assert.Equal(Color.green, preview.transform.GetChild(0).GetComponent<tk2dSprite>().color);

			string shown = layout(preview.transform);
			// A new roll can repeat the same layout, so up to 20 presses are tried before the
			// layouts are compared.
			for (int tries = 0; tries < 20 && layout(preview.transform) == shown; tries++)
			{
				Engine.PressKey(KeyCode.Space);
				Engine.Step(1f / 30);
				Engine.ReleaseKey(KeyCode.Space);
				Engine.Step(1f / 30);
			}
			Assert.NotEqual(shown, layout(preview.transform));
			Assert.Contains(preview.transform.GetChild(0).GetComponent<tk2dSprite>().CurrentSprite.name, rightRoomMainObjects);
		}

		/// <summary>
		/// Joins each direct child's sprite name and local x and y into one comparable string.
		/// </summary>
		static string layout(Transform room)
		{
			return string.Join(";", Enumerable.Range(0, room.childCount).Select(i => room.GetChild(i)).Select(t =>
				t.GetComponent<tk2dSprite>().CurrentSprite.name + t.localPosition.x + "," + t.localPosition.y));
		}
	}
}
