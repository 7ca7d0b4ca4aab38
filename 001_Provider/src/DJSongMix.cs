/*
 * Stops its AudioSource, gives it a random clip from clips (keeping the old one if the list is
 * empty), and plays it unless MuteDJ is on; Start does this once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DJSongMix : MonoBehaviour {
	public AudioClip[] clips;
	// Use this for initialization
	void Start () {
		NewSong ();
	}

	public void NewSong () {
		this.GetComponent<AudioSource> ().Stop ();
		if (clips.Length > 0) {
			this.GetComponent<AudioSource> ().clip = clips [Random.Range (0, clips.Length)];
		}
		if (!SettingsOptions.IsSettingActive ("MuteDJ")) {
			this.GetComponent<AudioSource> ().Play ();
			this.GetComponent<AudioSource> ().volume = 0f;
		}
	}
}
