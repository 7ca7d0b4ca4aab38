/*
 * Holds a stadium's numeric ID, full name and country.
 */
using UnityEngine;

public class Stadium  {

	public int ID;
	public string fullName;
	public string country;
}
