/// <summary>
/// A moment of a run in frames at 30 a second: the in-game time, which stops at the goal, and the
/// time in control of the ball, which goes on.
/// </summary>
class GameTime
{
    public int igtFrames;
    public int katamariControlFrames;

    public GameTime(int igtFrames, int katamariControlFrames)
    {
        this.igtFrames = igtFrames;
        this.katamariControlFrames = katamariControlFrames;
    }

    public string IGTAndControlString()
    {
        return string.Format("{0} ({1})",
            StringHelper.ConvertFramesToString(igtFrames, false),
            StringHelper.ConvertFramesToString(katamariControlFrames, false));
    }

    public int ControlDelta(GameTime other)
    {
        return katamariControlFrames - other.katamariControlFrames;
    }

    public bool IsBefore(GameTime other)
    {
        return katamariControlFrames < other.katamariControlFrames;
    }
}
