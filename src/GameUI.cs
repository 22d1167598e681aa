using UnityEngine;

/// <summary>
/// Root of the mobile game UI (object "GameUI"); only switched on by the mobile configuration.
/// </summary>
public class GameUI : MonoBehaviour
{
}
