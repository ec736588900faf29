/*
 * Routes clips to the AudioSources under the AudioPlayer2 child: index 0 serves the stuff-audio
 * methods and index 1 serves footsteps.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour {

    private AudioSource[] audioP;

    public float pitch;

	// Use this for initialization
	void Start () {

        audioP = transform.Find("AudioPlayer2").GetComponentsInChildren<AudioSource>();
        // Only source 0 gets the configured pitch.
        audioP[0].pitch = pitch;
	
	}
	
	public void playStuffAudios(AudioClip clip)
    {
        audioP[0].clip = clip;
        audioP[0].Play();

    }

    public void playStuffAudiosEat(AudioClip clip)
    {

        // Ignores the new clip while source 0 is still playing, so the current sound isn't cut
        // off.
        if (!audioP[0].isPlaying)
        {
            audioP[0].clip = clip;
            audioP[0].Play();
        }

    }

        public void playFootSteps(AudioClip clip)
    {
        audioP[1].clip = clip;
        audioP[1].Play();

    }

   

}
