using UnityEngine;

public class FpsCounter : MonoBehaviour
{
	private tk2dTextMesh text;
	
	private float lastfps = 0;
	
	// Use this for initialization
	void Start()
	{
		text = gameObject.GetComponent<tk2dTextMesh>();

	}
	
	// Update is called once per frame
	void Update ()
	{
		float deltaTime = Time.deltaTime;
		float fps = 1.0f / deltaTime;
		// The text is rebuilt only when the reading moves by more than 2 frames per second from
		// the previous frame, which limits text commits.
		if(Mathf.Abs(fps - lastfps) > 2)
		{
			text.text = fps.ToString();
			text.Commit();
		}
		lastfps = fps;
	}
}
