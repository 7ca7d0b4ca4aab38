/*
 * Loads redeemable codes from a text asset and redeems them. Each non-empty line is
 * "id,code,value,type", with type as the RewardType index; codes already listed in
 * PlayerData.codesUsed_new are marked used. UnlockCode compares input ignoring case, leading and
 * trailing spaces and hyphens, records the use through PlayerData.UseCode, and returns the reward
 * value of the first unused match.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UnlockCodeManager
{
	public static bool hasDownloadedData = false;

	private static List<UnlockCode> codes;

	public static void LoadCodesFromFile(TextAsset dataFile)
	{
		// Codes build up over calls, so loading the same file twice adds duplicate entries; with a
		// null asset the existing codes are still checked against the used list.
		if (codes == null) {
			codes = new List<UnlockCode>();
		}

		if(dataFile)
		{
			string[] lines = dataFile.text.Split (new char[] { '\n' });

			for (int i = 0; i < lines.Length; i++) {
				if (lines[i].Length > 0) {
					// A line with fewer than four fields, or a non-numeric id, value or type,
					// throws.
					string[] fields = lines[i].Split (new char[] { ',' });
					
					codes.Add(new UnlockCode(int.Parse(fields[0]), fields[1], int.Parse(fields[2]), (UnlockCode.RewardType)int.Parse(fields[3])));
				}
			}

			hasDownloadedData = true;
		}

		foreach(UnlockCode c in codes)
		{
			if(PlayerData.codesUsed_new.Contains(c.GetStringCode()))
			{
				c.SetAsUsed();
			}
		}
	}

	/// <summary>
	/// LoadCodesFromFile must run first, or codes is still null.
	/// </summary>
	public static int UnlockCode(string code)
	{
		// returns 0 if no unlock code, or the value of the Credits for a credit reward
		foreach(UnlockCode c in codes)
		{
			if(c.UseCode(code))
				return c.GetReward ();
		}
		return 0;
	}
}

[System.Serializable]
public class UnlockCode
{
	public enum RewardType
	{
		Credits,
		XP,
		Team,
		Mode,
		Player,
		Kit,
		Stadium,
		Accessory
	}

	private int ID;
	private string codeString;
	private int rewardValue;
	private bool hasBeenUsed;

	private RewardType rewardType;

	public UnlockCode(int id, string code, int value, RewardType type)
	{
		ID = id;
		codeString = code;
		rewardValue = value;
		rewardType = type;
		hasBeenUsed = false;
	}

	public bool UseCode(string code)
	{
		if(hasBeenUsed)
			return false;

		if(IsCodeDifferent(code))
			return false;

		// Also refuses a code the player has already redeemed, even if this instance was never
		// marked as used.
		if(PlayerData.codesUsed_new.Contains(codeString))
			return false;

		hasBeenUsed = true;
		PlayerData.UseCode(codeString);

		return true;
	}

	public string GetStringCode()
	{
		return codeString;
	}

	public void SetAsUsed()
	{
		hasBeenUsed = true;
	}

	public bool IsCodeDifferent(string code)
	{
		// For example, " AB-cd " matches "abcd"; hyphens are removed anywhere in the code, but
		// inner spaces still count.
		if(code.Trim().ToLower().Replace("-",string.Empty).Equals(codeString.Trim().ToLower().Replace("-",string.Empty)))
		{
			return false;
		}

		return true;
	}

	public int GetReward()
	{
		return rewardValue;
	}
}
