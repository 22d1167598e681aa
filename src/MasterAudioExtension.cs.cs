/*
 * Applies the sound and music levels from SettingsManager to MasterAudio at Start and whenever the
 * "updateSoundManager" notification fires; OnDestroy removes that callback.
 */
using UnityEngine;

public class MasterAudioExtension : MonoBehaviour 
{
	public bool isSoundsRefresh = true;
	public bool isMusicRefresh = true;
	
	private void Start()
	{
		NotificationCenter.getI.addCallback("updateSoundManager", refresh);
		refresh(this);
	}

	void refresh(object sender)
	{
		if(isSoundsRefresh)
		{
			// Divides by 100f, so a level of 75 becomes volume 0.75 for all three effect groups.
			float st = SettingsManager.getI.soundsLevel/100f;
			MasterAudio.SetGroupVolume("other", st);
			MasterAudio.SetGroupVolume("enemies", st);
			MasterAudio.SetGroupVolume("hero", st);
		}
		if(isMusicRefresh)
		{
			float st = SettingsManager.getI.musicLevel/100f;
			MasterAudio.SetGroupVolume("tracks", st);
			MasterAudio.PlaylistMasterVolume = st;
			
		}
	}
	
	private void OnDestroy()
	{
		NotificationCenter.getI.removeCallback("updateSoundManager", refresh);
	}	
}
