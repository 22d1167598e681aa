/*
 * Shows every log message except warnings in a text mesh, newest first, for as long as this object
 * lives; OnDestroy unregisters the callback by passing null.
 */
using UnityEngine;

public class ScreenConsole : MonoBehaviour 
{	
	public tk2dTextMesh logText;
		
	void Start()
	{ 		
		Application.RegisterLogCallback(logCallback);		
	}
	
	void OnDestroy()
	{
		Application.RegisterLogCallback(null);
	}
	
	void logCallback(string logString, string stackTrace, LogType type )
	{
		if(type != LogType.Warning && logText != null)
		{			
			// Prepends, so logging "a" then "b" gives "b\na".
			logText.text = logString + "\n" + logText.text;			
			logText.Commit();
		}
	}
}
