/// <summary>
/// Serializable record of one achievement: an ID, name, description and completion value, all set
/// together by the constructor.
/// </summary>
[System.Serializable]
public class AchievementInfo
{
	public string GPGID;
	public string achievementName;
	public string description;
	public double completion;

	public AchievementInfo(string GPGID, string achievementName, string description, double completion)
	{
		this.GPGID = GPGID;
		this.achievementName = achievementName;
		this.description = description;
		this.completion = completion;
	}
}
