/*
 * Exposes SaveLoad.CreateBackUpAndSaveNew through an instance method on a scene object.
 */
using UnityEngine;

public class DeleteSaveData : MonoBehaviour 
{
	public void DeleteSaveFileAndSaveNew()
	{
		SaveLoad.CreateBackUpAndSaveNew();
	}
}
