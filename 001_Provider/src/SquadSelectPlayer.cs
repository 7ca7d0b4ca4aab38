/*
 * Row for one squad player: SetPlayer writes its four strings into the four Text fields, in order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquadSelectPlayer : MonoBehaviour
{
	public Text prefName;
	public Text batOvr;
	public Text hand;
	public Text bowlOvr;

	public void SetPlayer(string prefName, string batOvr, string hand, string bowlOvr)
	{
		this.prefName.text = prefName;
		this.batOvr.text = batOvr;
		this.hand.text = hand;
		this.bowlOvr.text = bowlOvr;
	}
}
