/// <summary>
/// Tracks one run's outcome. The first loss of validity before completion marks the run
/// disqualified and stamps dqTime, and the first completion stamps clearTime. Later calls change
/// nothing, and a completed run can no longer be disqualified.
/// </summary>
class RunState {
  public bool         dq          = false;
  public bool         completed   = false;

  public GameTime     clearTime   = null;
  public GameTime     dqTime      = null;

  private PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

  public void UpdateValidity(bool newValid) {
    if(!this.dq && !newValid && !this.completed) {
      this.dq       = true;
      dqTime        = gameplay.CurrentGameTime();
    }
  }

  public void UpdateCompleted(bool newCompleted) {
    if(newCompleted && !this.completed) {
      this.clearTime    = gameplay.CurrentGameTime();
      this.completed    = true;
    }
  }
}
