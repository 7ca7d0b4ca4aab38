using UnityEngine;

/// <summary>
/// This script controls the music. should be a singleton with a static instance variable
/// 
/// </summary>

public class Boombox : MonoBehaviour
{
    public AudioClip[] tracks;
    AudioClip currentTrack;
    public AudioSource audioSource;

    float volumeMax;
    float currentVolume;
    float targetVolume;

	bool musicEnabled = true;

    private static Boombox instance = null;
    public static Boombox Instance {get{ return instance; }}
    void Awake()
    {
       // Any second copy destroys itself before it can take the instance or change the volume.
       if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        } else {
            instance = this;
        }
        // The audio source's starting volume in the inspector becomes the fade ceiling.
        volumeMax = audioSource.volume;
        SetVolume(volumeMax);
        DontDestroyOnLoad(this.gameObject); //keep continuity
		CheckMusicAllowed();
    }


    public void PlayShuffle()
    {
        //Shuffle tracks
		if (tracks.Length > 0) {
	        // Picks a random track, and repeats are possible.
	        currentTrack = tracks[Random.Range(0, tracks.Length)];

			audioSource.clip = currentTrack;
			audioSource.Play();
		}
    }

    public void SetVolume(float newVol = -1)
    {
		// A value of -1 means go back to volumeMax.
		if (newVol == -1) {
			newVol = volumeMax;
		}

		targetVolume = newVol;
    }

    void Update()
    {
		if(musicEnabled) {
	        if(!audioSource.isPlaying)
	        {
	            // Each new track fades in from silence.
	            currentVolume = 0;
	            PlayShuffle();
	        }
	        else
	        {
	            // Eases toward targetVolume each frame at a rate tied to deltaTime.
	            currentVolume = Mathf.Lerp(currentVolume, targetVolume, Time.deltaTime);
				// A mute setting made during play is only noticed while a track is playing.
				CheckMusicAllowed();
	        }
	        audioSource.volume = currentVolume;
		}
    }

	public void CheckMusicAllowed() {
		musicEnabled = !SettingsOptions.IsSettingActive("MuteMusic");
		// Once muted, Update stops running, so re-enabling needs another call to this method.
		if(!musicEnabled) {
			currentVolume = 0;
			audioSource.Pause();
		}
	}
}
