/*
 * Plays the dictaphone records the player has found, with a counter to step between them and
 * subtitles for the playing one. Each play sends a sound event and shows the localized subtitle.
 * It also schedules stop after the duration stored for the current language. The
 * "uiDictaphonePlayLast" notification jumps to the last known record and plays it.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI_PC_DictaphoneController : MonoBehaviour
{
	public tk2dUIItem icon;
	public GameObject iconStatePlay;
	public GameObject iconStatePause;
	public tk2dTextMesh subs;
	public tk2dUIItem counterRightButton;
	public tk2dUIItem counterLeftButton;
	public tk2dTextMesh counterText;
	[HideInInspector]
	public ArrayList knownRecordsData;
	[HideInInspector]
	public ArrayList knownRecords;
	/// <summary>
	/// A 1-based index into knownRecords; refresh resets it to 1 when it is 0 or past the end.
	/// </summary>
	private int currentRecord;
	private float playingTime;
	private bool isPlaying;
	private string lang = "en";
	private void Start()
	{
		// Any language other than "ru" falls back to "en"; the value selects both the sound event
		// suffix and the duration column.
		this.lang = ((!(LanguageManager.Instance.language == "ru")) ? "en" : "ru");
		NotificationCenter.getI.addCallback("uiDictaphonePlayLast", new NotificationCenter.callback(this.playNewRecord));
		this.refresh();
		this.icon.OnUp += new Action(this.switchPlay);
		this.counterRightButton.OnUp += new Action(this.nextRecord);
		this.counterLeftButton.OnUp += new Action(this.prevRecord);
	}
	private void playNewRecord(object sender_in)
	{
		// Stops a record still playing (its clip and its stop timer) before the new one starts.
		this.stop();
		this.currentRecord = this.knownRecords.Count;
		this.play();
	}
	/// <summary>
	/// Reloads the rows whose isKnown is "True" and hides the whole controller when there are none.
	/// It then redraws the "current/total" counter, the arrow buttons and the play/pause icon.
	/// </summary>
	private void refresh()
	{
		DbManager.instance.addEqualCriteria("isKnown", "True");
		ArrayList knownRows = DbManager.instance.fetch("dictaphone");
		this.knownRecords = new ArrayList();
		this.knownRecordsData = new ArrayList();
		for (int i = 0; i < knownRows.Count; i++)
		{
			DbObject record = (DbObject)knownRows[i];
			this.knownRecords.Add(record.getDataValue("name"));
			this.knownRecordsData.Add(record);
		}
		if (this.knownRecords.Count == 0)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		if (this.currentRecord == 0 || this.currentRecord > this.knownRecords.Count)
		{
			this.currentRecord = 1;
		}
		this.counterText.text = string.Concat(new object[]
		{
			this.currentRecord,
			"/",
			this.knownRecords.Count
		});
		this.counterText.Commit();
		// Hiding the arrows at the ends keeps currentRecord between 1 and the record count.
		this.counterRightButton.gameObject.SetActive(this.currentRecord < this.knownRecords.Count);
		this.counterLeftButton.gameObject.SetActive(this.currentRecord > 1);
		this.iconStatePlay.SetActive(!this.isPlaying);
		this.iconStatePause.SetActive(this.isPlaying);
	}
	private void switchPlay()
	{
		if (this.knownRecords.Count == 0)
		{
			return;
		}
		if (this.isPlaying)
		{
			this.stop();
		}
		else
		{
			this.play();
		}
	}
	private void play()
	{
		base.GetComponent<EventSounds>().ReceiveEvent("play_" + this.knownRecords[this.currentRecord - 1].ToString() + "_" + this.lang);
		this.subs.gameObject.SetActive(true);
		this.subs.text = LanguageManager.Instance.GetTextValue(this.knownRecords[this.currentRecord - 1].ToString());
		this.subs.Commit();
		this.isPlaying = true;
		// The stop timer length comes from the record's "en" or "ru" column parsed as a float;
		// stop cancels this timer when playback ends early.
		base.Invoke("stop", float.Parse(((DbObject)this.knownRecordsData[this.currentRecord - 1]).getDataValue(this.lang)));
		this.refresh();
	}
	private void stop()
	{
		this.playingTime = 0f;
		base.CancelInvoke("stop");
		base.GetComponent<EventSounds>().ReceiveEvent("stop_dictaphone");
		this.subs.gameObject.SetActive(false);
		this.isPlaying = false;
		this.refresh();
	}
	/// <summary>
	/// Stops playback first, so stepping to another record never leaves the previous one playing.
	/// </summary>
	private void nextRecord()
	{
		this.stop();
		this.currentRecord++;
		this.refresh();
	}
	private void prevRecord()
	{
		this.stop();
		this.currentRecord--;
		this.refresh();
	}
	/// <summary>
	/// Any focus change, gained or lost, resumes all audio, while the pause callback pauses it.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		MasterAudio.UnpauseEverything();
	}
	private void OnApplicationPause(bool pauseStatus)
	{
		MasterAudio.PauseEverything();
	}
}
