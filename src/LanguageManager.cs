/*
 * Declares delegate signatures for language changes and IRC client callbacks, and the kinds of
 * localizable object.
 */
using Irc;
using LitJson;
using UnityEngine;

public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguage);
public delegate void ChannelMessage(ChannelMessageEventArgs channelMessageArgs);
public delegate void Connected();
public delegate void ExceptionThrown(System.Exception exeption);

public enum LocalizedObjectType
{
    STRING = 0,
    GAME_OBJECT,
    AUDIO,
    TEXTURE,
    /// <summary>
    /// INVALID follows the four real kinds and has the value 4.
    /// </summary>
    INVALID
}

public delegate void ServerMessage(string message);
public delegate void UserJoined(UserJoinedEventArgs userJoinedArgs);
public delegate void UserLeft(UserLeftEventArgs userLeftArgs);
