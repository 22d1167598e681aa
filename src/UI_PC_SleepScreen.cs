/*
 * On enable, requests an event from EventsManager and shows its text, red when bad and green
 * otherwise. The next mouse click or key press runs the event, posts "uiHideSleepScreen" and
 * destroys the parent object, removing the whole screen.
 */
using UnityEngine;

public class UI_PC_SleepScreen : MonoBehaviour
{
	public tk2dTextMesh eventText;

	void OnEnable ()
	{
		EventsManager.getI.requestEvent ();
		eventText.text = EventsManager.getI.currentEventText;
		if (EventsManager.getI.isBad) {
			eventText.color = new Color (223.0f / 255.0f, 64.0f / 255.0f, 64.0f / 255.0f);
		} else {
			eventText.color = new Color (120.0f / 255.0f, 195.0f / 255.0f, 120.0f / 255.0f);
		}
		eventText.Commit ();
	}

	private void hide ()
	{
		EventsManager.getI.doEvent ();
		NotificationCenter.getI.postNotification ("uiHideSleepScreen", this);
		Destroy (transform.parent.gameObject);
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown (0) || Input.anyKeyDown) {
			hide ();
		}
	}
}
