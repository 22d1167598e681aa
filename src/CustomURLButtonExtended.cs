/*
 * Sets the inherited customUrl to gogUrl in Awake, before the base Start hooks up the press
 * handler.
 */
using UnityEngine;

public class CustomURLButtonExtended : CustomURLButton
{

    public string steamUrl;
    public string gogUrl;
    public string appleUrl;
    public string meltelorUrl;

    public void Awake()
    {
        customUrl = gogUrl;
    }
}
