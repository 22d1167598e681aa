/*
 * Turns a talk request into localized text and posts "uiTalkingTextShow" with this component
 * through NotificationCenter; listeners read currentText, showTime, isSoundOn and specialPosition
 * from it. "DIE!!!" and "hurt" become a random hit or hurt phrase key, or nothing. stop posts
 * "uiTalkingTextHide".
 */
using UnityEngine;

public class Talker : MonoBehaviour 
{
    [HideInInspector]
    public string currentText;
    [HideInInspector]
    public float showTime;
    [HideInInspector]
    public bool isSoundOn=true;
    public Vector2 specialPosition;
    public bool toFollow = true;

    public void talk(string talkText_in, float time_in = 4f, bool toAddStandertPrefix=true, float specX=-1,float specY=-1)
    {
        this.currentText = talkText_in;
        // Set before any early return, so specialPosition is (-1, -1) unless both coordinates are
        // given.
        this.specialPosition = new Vector2(specX, specY);

        if (currentText == "DIE!!!")
            currentText = randomHitWords();

        if (currentText == "hurt")
            currentText = randomHurtWords();

        // An empty result, e.g. from a random miss, posts nothing, but currentText has already
        // been overwritten.
        if (currentText==string.Empty)
            return;

        // Keys are looked up with a "Talk: " prefix, e.g. "hit_text_2" becomes "Talk: hit_text_2".
        if (toAddStandertPrefix)
            this.currentText = LanguageManager.Instance.GetTextValue("Talk: " + currentText);

        // Checked on the original input, so random phrases and "EMPTY_PHRASE" play without sound.
        isSoundOn = talkText_in != "DIE!!!" && talkText_in != "hurt" && talkText_in!="EMPTY_PHRASE";

        this.showTime = time_in;

        NotificationCenter.getI.postNotification("uiTalkingTextShow", this);
    }

    private string randomHitWords()
    {
        System.Random rRandom = new System.Random();

        // Next(100) gives 0 to 99, and 61 to 99 (39 of 100 values) return nothing; otherwise
        // Next(3) picks one of the three keys.
        if (rRandom.Next(100) > 60)
            return string.Empty;

        var rndIndex = rRandom.Next(3);
        string[] hitWords = new string[] { "hit_text_1", "hit_text_2", "hit_text_3" };
    
        return hitWords[rndIndex];
    }

    private string randomHurtWords()
    {
        System.Random rRandom = new System.Random();

        if (rRandom.Next(100) > 60)
            return string.Empty;

        var rndIndex = rRandom.Next(3);
        string[] hurtWords = new string[] { "hurt_text_1", "hurt_text_2", "hurt_text_3" };
    
        return hurtWords[rndIndex];
    }

    public void stop()
    {
        NotificationCenter.getI.postNotification("uiTalkingTextHide", this);
    }
}
