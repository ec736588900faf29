/*
 * Fades in the music. The source stays silent for 4 seconds, then plays while its volume rises by
 * doubler per second up to 0.7.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

    /// <summary>
    /// State: 0 is waiting, 1 is fading in, and -1 is finished, after which Update does nothing.
    /// </summary>
    public int mode;

    public float doubler = 0.01f;
    private float timer;
    private float volume;
    private AudioSource music;

    void Start () {
        mode = 0;
        timer = 4.0f;
        volume = 0.0f;
        music = GameGlobals.sounds.transform.Find ("music").gameObject.GetComponent<AudioSource>();
        music.Stop();
        music.volume = 0.0f;
    }

// Update is called once per frame
    void Update () {
        if (mode == 0)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                mode = 1;
                music.Play();
            }
        }
        else
        if (mode == 1)
        {
            // With the default doubler of 0.01, the volume reaches 0.7 after 70 seconds.
            volume += Time.deltaTime * doubler;
            if (volume >= 0.7f)
            {
                volume = 0.7f;
                mode = -1;
            }
            music.volume = volume;
        }
    }
}
