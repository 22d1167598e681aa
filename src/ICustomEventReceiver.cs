/// <summary>
/// Component that takes named events from a global event system. Registering and unregistering are
/// separate calls, so a receiver can be added and removed.
/// </summary>
public interface ICustomEventReceiver {

    /// <summary>
    /// Checks for illegal custom events - used by inspector GUI
    /// </summary>
    void CheckForIllegalCustomEvents();

    /// <summary>
    /// Receives the event.
    /// </summary>
    /// <param name="customEventName">Custom event name.</param>
    void ReceiveEvent(string customEventName);

    /// <summary>
    /// Subscribesto the specific Event.
    /// </summary>
    /// <returns><c>true</c>, if to event was subscribesed, <c>false</c> otherwise.</returns>
    /// <param name="customEventName">Custom event name.</param>
    bool SubscribesToEvent(string customEventName);

    /// <summary>
    /// Registers the event receiver at the global eventSystem.
    /// </summary>
    void RegisterReceiver();

    /// <summary>
    /// Unregisters the event receiver at the global eventSystem.
    /// </summary>
    void UnregisterReceiver();
}
