using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// The mod's view of the game: reads the game's state, and keeps the run's clock and RunState.
/// </summary>
class PModGameplay : SingletonMonoBehaviour<PModGameplay> {
  /// <summary>
  /// Versions of the mod whose save rows can still be read.
  /// </summary>
  public enum VERSION { v0_1, v0_2_0, v0_2_1, v0_3_0 }

  private GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

  private RunState runState = null;
  private int igtFrames = 0;
  private int controlFrames = 0;
  private bool reachedGoal = false;

  public GameTime CurrentGameTime() {
    return new GameTime(this.igtFrames, this.controlFrames);
  }

  public float CurrentDiameter() { return gWork.diameterCm; }

  public float CurrentGoalSize() { return gWork.goalSizeCm; }

  public bool IsBoosting() { return gWork.isBoosting; }

  public IL_ID CurrentILID() {
    return new IL_ID(gWork.missionNo, CurrentCategory());
  }

  public CATEGORY_TAG CurrentCategory() {
    return SingletonMonoBehaviour<ILCategoryManager>.Instance.CurrentCategory();
  }

  public RunState CurrentRunState() { return this.runState; }

  /// <summary>
  /// Gives a new text the look of one of the game's, so that it matches the game's UI.
  /// </summary>
  public void CopyTextProps(Text from, Text to) {
    to.font             = from.font;
    to.fontSize         = from.fontSize;
    to.color            = from.color;
    to.alignment        = from.alignment;
    to.verticalOverflow = from.verticalOverflow;
    to.supportRichText  = from.supportRichText;
  }

  public void AfterPhysicsStart() {
    this.runState       = new RunState();
    this.igtFrames      = 0;
    this.controlFrames  = 0;
    this.reachedGoal    = false;
  }

  public void AfterPhysicsTick() {
    this.controlFrames += 1;
    // The in-game time stops at the goal; control time goes on.
    if(!this.reachedGoal) {
      this.igtFrames += 1;
    }
  }

  public void OnReachedGoalSize() {
    this.reachedGoal = true;
  }
}
