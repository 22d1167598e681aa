/*
 * Keeps this object's collider enabled only while the mouse wheel moves. Any scroll enables it and
 * restarts a 0.1-second timer that disables it again.
 */
using UnityEngine;

public class UI_PC_ScrollAreaExtension : MonoBehaviour {

    // Use this for initialization
    void Start () {
        collider.enabled = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.mouseScrollDelta != Vector3.zero)
        {
            enableScroll();
        }
	}

    private void enableScroll() {
        CancelInvoke("disableScroll");
        collider.enabled = true;
        Invoke("disableScroll", 0.1f);
    }

    private void disableScroll() {
        collider.enabled = false;
    }

}
