/*
 * Loads sceneTitle when the assigned player object enters this trigger; any other collider is
 * ignored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToScene : MonoBehaviour 
{
	public string sceneTitle;
	public GameObject player;

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == player)
		{
			SceneManager.LoadScene(sceneTitle);
		}
	}
}
