/*
 * Fades a tk2d sprite's alpha in and out in a loop, forever. After each fade it picks the next
 * target and waits before starting the next fade. A fade up goes to full alpha, or, when isRandom
 * is set, to a random level up to toAlphaPercent. A fade down always goes to zero. The step is
 * alphaSpeed per frame, and it does not scale with frame time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedImageAlpha : MonoBehaviour {

	private System.Random rnd = new System.Random();
	public int fromAlphaPercent;
	public int toAlphaPercent;
	public tk2dSprite image;
	public float alphaSpeed = 1.0f;
	private float lastAlpha;
	private float targetAlpha;
	public float delayOnZero;
	public float delayOnOne;
	public bool isRandom = true;

	void Start(){
		lastAlpha = image.color.a;
	}

	void OnEnable(){
		newRandomDirection();
	}

	private IEnumerator animate () {
		while(true){
			// Fade direction comes from targetAlpha alone, so a random target of 0 makes another
			// fade down from an alpha that is already at or below zero.
			var newAlpha = targetAlpha == 0 ? image.color.a - alphaSpeed : image.color.a + alphaSpeed;
			image.color = new Color(image.color.r, image.color.g, image.color.b, newAlpha);
			if(targetAlpha == 0){
				if(image.color.a <= 0)break;
			}else{
				if(image.color.a >= targetAlpha)break;
			}
			// Yielding a number resumes the coroutine on the next frame.
			yield return Time.deltaTime;
		}

		newRandomDirection();
	}

	private void newRandomDirection(){
		// Example: with toAlphaPercent 80, the new target is a whole percent from 0 to 80, so at
		// most 0.80.
		if(lastAlpha == 0){
			if(isRandom)
				targetAlpha = rnd.Next(0, toAlphaPercent + 1) * 0.01f;
			else
				targetAlpha = 1;
		}else{
			targetAlpha = 0;
		}
		lastAlpha = targetAlpha;
		var delay = targetAlpha == 0 ? delayOnOne : delayOnZero;
		Invoke("startAnimation", delay);
	}

	private void startAnimation(){
		// StartCoroutine cannot run on an inactive object, so the delayed start is dropped while
		// the object is inactive.
		if(gameObject.activeInHierarchy)StartCoroutine("animate");
	}
}
