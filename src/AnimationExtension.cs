/*
 * Destroys the GameObject of this object's parent, children included.
 */
using UnityEngine;

public class AnimationExtension : MonoBehaviour {

	public AnimationExtension(){}

	public void destroyAnimation(){

		Destroy(transform.parent.gameObject);
	}

}
