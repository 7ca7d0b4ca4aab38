/// <summary>
/// Five ways a batter can be out, bowled through stumped.
/// </summary>
public enum WicketType { Bowled, Caught, LBW, RunOut, Stumped }
