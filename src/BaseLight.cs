using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseLight : MonoBehaviour {

    private Light lightItem;
    private float lightStrong;

    private float inTime = 0.2f;

    public BaseLight (){}


    void Start () {
        
    }


    public void enableItem(bool isEnable_in) {
        if(!isEnable_in){
            StopAllCoroutines();
            gameObject.SetActive(false);
        }else{
            gameObject.SetActive(true);
            lightItem = GetComponent<Light>();
            // The intensity set in the scene is read on the first enable as the level to fade up
            // to; later enables may find it mid-fade.
            if (lightStrong == 0) lightStrong = lightItem.intensity;
            lightItem.intensity = 0;
            StartCoroutine("lightIn");
        }
    }

    private IEnumerator lightIn(){
    	lightItem.intensity = 0;
    	while(lightItem.intensity < lightStrong){
    		// Rises linearly from zero to full over inTime, 0.2 s.
    		lightItem.intensity += (lightStrong/inTime) * Time.deltaTime;
    		yield return new WaitForSeconds(Time.deltaTime);
    	}
    	lightItem.intensity = lightStrong;
    }
}
