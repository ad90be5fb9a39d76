using System;
using UnityEngine;


/// <summary>
/// Mod strings in the game's language, and times as text: frames at 30 a second, shown as "m:ss.ff".
/// </summary>
static class StringHelper {
  public const string DELTA_GREEN = "#40e040";
  public const int FRAMES_PER_SECOND = 30;

  private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

  /// <summary>
  /// The mod's string where it has one, else the game's own text.
  /// </summary>
  public static string GetLocalString(string id) {
    PModStrings strings = SingletonMonoBehaviour<PModStrings>.Instance;
    return strings.HasStringId(id) ? strings.GetString(id, (int) gWork.language) : gWork.texts[id];
  }

  public static string GetLocalMissionName(DefineEnum.GAMEINFO_MIS mission) {
    return gWork.missionNames[mission];
  }

  public static string GetLocalCategoryName(CATEGORY_TAG category) {
    ILCategoryManager categoryManager = SingletonMonoBehaviour<ILCategoryManager>.Instance;
    return GetLocalString(categoryManager.categories[category].GetNameStringID());
  }

  public static string GetLocalILIDName(IL_ID id) {
    return GetLocalMissionName(id.mission) + " - " + GetLocalCategoryName(id.category);
  }

  // Hundredths are cut, not rounded, so that ConvertStringToFrames gives back the same frames.
  private static string Hundredths(int frames) {
    return ((frames % FRAMES_PER_SECOND) * 100 / FRAMES_PER_SECOND).ToString("00");
  }

  public static string ConvertFramesToString(int frames, bool ignoreMilliseconds) {
    int seconds = frames / FRAMES_PER_SECOND;
    string str  = (seconds / 60) + ":" + (seconds % 60).ToString("00");
    return ignoreMilliseconds ? str : str + "." + Hundredths(frames);
  }

  public static int ConvertStringToFrames(string str) {
    string[] parts  = str.Split(':', '.');
    int seconds     = int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
    int hundredths  = int.Parse(parts[2]);
    return seconds * FRAMES_PER_SECOND + (hundredths * FRAMES_PER_SECOND + 50) / 100;
  }

  /// <summary>
  /// Signed seconds: green when ahead (negative), red when behind.
  /// </summary>
  public static string ConvertFramesToDelta(int frames) {
    int absFrames = Math.Abs(frames);
    string text   = (frames < 0 ? "-" : "+") + (absFrames / FRAMES_PER_SECOND) + "." + Hundredths(absFrames);
    return AddColor(frames < 0 ? DELTA_GREEN : "red", text);
  }

  public static string AddColor(string color, string text) {
    return "<color=" + color + ">" + text + "</color>";
  }
}
