/*
 * Shows a full-screen loading overlay in two fades: first a black layer, then a loading or sleep
 * image with its texts. add reuses the scene object named preload_overlay or instantiates it from
 * Resources, sets the type and starts the black fade. When the black layer is opaque, a subscriber
 * to onBlackShowed_evnt takes over and the second fade does not start. Otherwise the image for the
 * type fades in, its texts appear and onShowed_evnt fires. itemToAnimate holds the sprite being
 * faded and tells onShowed which stage just ended.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UI_PreloadOverlay : MonoBehaviour
{

    public event Action<UI_PreloadOverlay> onShowed_evnt;
    public event Action<UI_PreloadOverlay> onBlackShowed_evnt;
    public event Action<UI_PreloadOverlay> onHidden_evnt;

    public tk2dSprite blackLayer;
    public GameObject loading;
    public GameObject sleep;

    private string type;
    private tk2dSprite itemToAnimate;

    private float animationSpeed = 0.03f;

    public static UI_PreloadOverlay add(string type_in) {
        GameObject overlay = GameObject.Find("preload_overlay");
        if (overlay == null) {
            overlay = Instantiate(Resources.Load("UI/pc/ui_pc_preload_overlay")) as GameObject;
            overlay.name = "preload_overlay";
        }
        UI_PreloadOverlay preloadOverlay = overlay.GetComponent<UI_PreloadOverlay>();

        preloadOverlay.type = type_in;

        // Types other than LOADING and SLEEP, such as DEATH, start no fade, so none of the events
        // fire.
        switch (type_in)
        {
            case UI_PreloadOverlayTypes.LOADING:
                preloadOverlay.showLoading();
                break;
            case UI_PreloadOverlayTypes.SLEEP:
                preloadOverlay.showLoading();
                break;
        }

        return preloadOverlay;
    }

    public void showLoading()
    {
        showBlack();
    }

    public void showBlack()
    {

        itemToAnimate = blackLayer;
        StartCoroutine("animation", true);
    }

    /// <summary>
    /// Changes alpha by 0.03 each frame, so fading in from 0 passes 1 after about 34 frames and the
    /// duration depends on frame rate. The loop ends as soon as alpha reaches either bound.
    /// </summary>
    IEnumerator animation(object value)
    {
        bool isNeedToShow = (bool)value;
        Color alphaCorrection;

        if (isNeedToShow)
        {
            // Starting from zero makes a reused overlay fade in from transparent even if it was
            // left opaque.
            itemToAnimate.color = new Color(itemToAnimate.color.r, itemToAnimate.color.g, itemToAnimate.color.b, 0f);
            alphaCorrection = new Color(0f, 0f, 0f, animationSpeed);
        }
        else
        {
            itemToAnimate.color = new Color(itemToAnimate.color.r, itemToAnimate.color.g, itemToAnimate.color.b, 1f);
            alphaCorrection = new Color(0f, 0f, 0f, -animationSpeed);
        }

        while (true)
        {
            itemToAnimate.color += alphaCorrection;
            if (itemToAnimate.color.a >= 1f || itemToAnimate.color.a <= 0f)
                break;
            yield return Time.deltaTime;
        }
        if (isNeedToShow)
        {
            onShowed();
        }
        else {
            onHidden();
        }
    }

    private void onShowed()
    {
        // Comparing with blackLayer tells whether the first stage or the image stage just
        // finished.
        if (itemToAnimate == blackLayer)
        {

            if (onBlackShowed_evnt != null)
            {
                onBlackShowed_evnt(this);
            }
            else
            {
                switch (type)
                {
                    case UI_PreloadOverlayTypes.LOADING:
                        loading.gameObject.SetActive(true);
                        itemToAnimate = loading.transform.FindChild("image").GetComponent<tk2dSprite>();
                        animateLoading();
                        break;
                    case UI_PreloadOverlayTypes.SLEEP:
                        sleep.gameObject.SetActive(true);
                        itemToAnimate = sleep.transform.FindChild("image").GetComponent<tk2dSprite>();
                        animateLoading();
                        break;
                }
            }
        }
        else
        {
            // The image's sibling texts object is shown only after the image has faded in.
            itemToAnimate.transform.parent.FindChild("texts").gameObject.SetActive(true);
            if (onShowed_evnt !=null ) {
                onShowed_evnt(this);
            }
        }
    }

    private void animateLoading()
    {
        StartCoroutine("animation", true);
    }

    /// <summary>
    /// Called only when a fade out finishes, and destroys the whole overlay.
    /// </summary>
    private void onHidden() {
        Destroy(this.gameObject);
    }
}

/// <summary>
/// String keys that are passed to add and compared in its switch statements.
/// </summary>
public class UI_PreloadOverlayTypes
{
    public const string LOADING = "loading";
    public const string SLEEP = "sleep";
    public const string DEATH = "death";
}
