/*
 * Attached behaviour whose Start and Update have empty bodies.
 */
using UnityEngine;

public class DisplayTestMatchData : MonoBehaviour
{
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
}
