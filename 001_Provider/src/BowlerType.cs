/// <summary>
/// Four kinds of bowler: fast, medium, off spin and leg spin.
/// </summary>
public enum BowlerType { Fast, Medium, OffSpin, LegSpin }
