/*
 * Destroys this object one second after the first frame faster than 10 fps (deltaTime 0.05 is 20
 * fps). willDestroy keeps it from being scheduled twice.
 */
using UnityEngine;

public class UI_LockOverlay: MonoBehaviour {
    public bool toDestroyOnStart = true;
    private bool willDestroy = false;

	// Update is called once per frame
	void Update () {
        if (toDestroyOnStart && 1f / Time.deltaTime > 10f && !willDestroy) {
            willDestroy = true;
            Invoke("destroyOverlay", 1f);
        }
	}

    public void destroyOverlay()
    {
        Destroy(this.gameObject);
    }
}
