/// <summary>
/// Serializable XP entry holding an amount, reason, matchUnique value and crReward; the
/// parameterless constructor leaves all four at their defaults.
/// </summary>
[System.Serializable]
public class XPAccumulate
{
	public int amount;
	public string reason;
	public int matchUnique;
	public int crReward;

	public XPAccumulate() {}

	public XPAccumulate(int amount, string reason, int matchUnique, int crReward)
	{
		this.amount = amount;
		this.reason = reason;
		this.matchUnique = matchUnique;
		this.crReward = crReward;
	}
}
