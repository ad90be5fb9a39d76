using UnityEngine;


/// <summary>
/// Writes the mod's messages to the game's log.
/// </summary>
class PModDebug {
  public static void DebugLog(string message) {
    Debug.Log(message);
  }
}
