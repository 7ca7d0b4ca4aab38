using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

/// <summary>
/// This script controls the player circle icons in the leaderboard section of the rewards screen
/// 
/// </summary>

public class BatterScoreCircle : MonoBehaviour {

    public Text score;
	public Text name;
	public Image teamSprite;

    public void Set(IScore sc)
    {
		// Shows only the raw score value; name and teamSprite are left unchanged.
		score.text = sc.value + "";
    }

    
	

}
