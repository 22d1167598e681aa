/*
 * Tests UI and scene helpers that react to the engine each frame: hover swapping of sprite, tint
 * and scale; a scroll area whose collider is on only while the wheel turns; a panel placed on a
 * camera anchor; and a sky that follows the house. Each test builds bare objects in an empty scene
 * and wires the fields the helpers read by hand before the first step.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class VisualHelpersTests
	{
		/// <summary>
		/// Makes a new root-level object holding just this component. Callers link it to the others
		/// through fields.
		/// </summary>
		static T add<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		[Fact]
		public void hoverHelpersSwapTheSpriteAndTintAndScaleUntilTheCursorLeaves()
		{
			TestSetup.newScene();
			tk2dUIItem sensor = add<tk2dUIItem>("button");
			UI_PC_HoverButton button = sensor.gameObject.AddComponent<UI_PC_HoverButton>();
			button.clickItem = sensor;
			button.image = add<tk2dSprite>("image");
			button.activeImageName = "button_active";
			button.passiveImageName = "button_passive";
			UI_PC_HoverImage image = sensor.gameObject.AddComponent<UI_PC_HoverImage>();
			image.sensor = sensor;
			image.imageItem = add<tk2dSprite>("icon");
			image.hoverScale = 1.2f;
			image.hoverColor = Color.red;
			UI_PC_HoverText text = sensor.gameObject.AddComponent<UI_PC_HoverText>();
			text.sensor = sensor;
			text.textItem = add<tk2dTextMesh>("label");
			text.hoverScale = 2f;
			text.hoverColor = Color.green;
			// One frame runs before hovering. The asserts after each SimulateHover read the state
			// at once, so the helpers must react within the call.
			Engine.Step(0.1f);

			sensor.SimulateHover(true);
			Assert.Equal("button_active", button.image.CurrentSprite.name);
			Assert.Equal(Color.red, image.imageItem.color);
			// The scale of 1.2 is compared to three decimal places, while the text's 2 is compared
			// exactly.
			Assert.Equal(1.2f, image.imageItem.transform.localScale.x, 3);
			Assert.Equal(Color.green, text.textItem.color);
			Assert.Equal(2f, text.textItem.transform.localScale.x);

			sensor.SimulateHover(false);
			Assert.Equal("button_passive", button.image.CurrentSprite.name);
			Assert.Equal(Color.white, image.imageItem.color);
			Assert.Equal(1f, image.imageItem.transform.localScale.x);
			Assert.Equal(Color.white, text.textItem.color);
			Assert.Equal(1f, text.textItem.transform.localScale.x);
		}

		[Fact]
		public void theScrollAreaCatchesTheWheelOnlyWhileItTurns()
		{
			TestSetup.newScene();
			BoxCollider area = add<BoxCollider>("scroll_area");
			area.gameObject.AddComponent<UI_PC_ScrollAreaExtension>();
			Engine.Step(0.05f);
			// With no wheel input, the collider is disabled after the first frame.
			Assert.False(area.enabled);

			Engine.SetScroll(new Vector2(0f, 1f));
			Engine.Step(0.05f);
			Assert.True(area.enabled);
			// After 0.2 s of frames with no new scroll set, the collider is off again. The test
			// does not fix how many frames that takes.
			Engine.Run(0.2f);
			Assert.False(area.enabled);
		}

		[Fact]
		public void aPanelSitsOnItsCameraAnchorAndFollowsItWhenAskedTo()
		{
			TestSetup.newScene();
			tk2dCamera camera = add<tk2dCamera>("camera");
			GameObject anchor = new GameObject("Anchor (LowerCenter)");
			anchor.transform.parent = camera.transform;
			anchor.transform.position = new Vector3(640f, -360f, 0f);
			UI_CorrectUtil panel = add<UI_CorrectUtil>("panel");
			panel.transform.position = new Vector3(0f, 0f, -5f);
			Engine.Step(0.05f);
			// The panel takes the anchor's x and y and keeps its own z of -5.
			Assert.Equal(new Vector3(640f, -360f, -5f), panel.transform.position);

			anchor.transform.position = new Vector3(800f, -450f, 0f);
			Engine.Step(0.05f);
			// Without alwaysUpdate, the panel stays where it was first placed, so x is still 640
			// after the anchor moves.
			Assert.Equal(640f, panel.transform.position.x);
			panel.alwaysUpdate = true;
			Engine.Step(0.05f);
			Assert.Equal(new Vector3(800f, -450f, -5f), panel.transform.position);
		}

		[Fact]
		public void theSkyMovesWithTheHouseWithinItsLimitsAndTheSunriseStaysOnTheFirstFloor()
		{
			TestSetup.newScene();
			Sky sky = add<Sky>("sky");
			GameObject inside = new GameObject("sky_inside");
			inside.transform.parent = sky.transform;
			sky.house = new GameObject("house");
			sky.sunrise = new GameObject("sunrise").transform;
			sky.firstFloor = new GameObject("first_floor").transform;
			sky.firstFloor.position = new Vector3(0f, -700f, 0f);

			sky.house.transform.position = new Vector3(0f, 2000f, 0f);
			Engine.Step(0.05f);
			// With the house at y 2000, the inner sky sits at local y 100, and the sunrise is
			// moved to the first floor's y of -700.
			Assert.Equal(100f, inside.transform.localPosition.y);
			Assert.Equal(-700f, sky.sunrise.position.y);

			sky.house.transform.position = new Vector3(0f, -500f, 0f);
			Engine.Step(0.05f);
			Assert.Equal(0f, inside.transform.localPosition.y);
			sky.house.transform.position = new Vector3(0f, 50000f, 0f);
			Engine.Step(0.05f);
			// With the house far up, this assert reads the inner sky's world y, where the other
			// asserts read local y.
			Assert.Equal(1770f, inside.transform.position.y);
		}
	}
}
