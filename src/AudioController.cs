/*
 * Plays named GameSound entries through one AudioSource. PlayQueued starts a clip sequence that
 * Update advances each time the source goes quiet, until the sequence reports nothing left or Stop
 * is called. Play and PlayRandom start sound once and are not advanced by Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioController : MonoBehaviour {

    public AudioSource ASource;
    public List<GameSound> GameSounds = new List<GameSound>();

    private GameSound curSounds;
    private bool isEnabled;

    void Start()
    {
    }

    void Update()
    {
        // isEnabled gates advancing. PlayNext returns false once the queue is empty and looping is
        // off, which turns it off.
        if (isEnabled && !ASource.isPlaying)
        {
            if (curSounds != null)
            {
                isEnabled = curSounds.PlayNext();
                Debug.Log(isEnabled);
            }
            else
            {
                isEnabled = false;
            }
        }
    }

    public void PlayQueued(string soundName)
    {
        // Find takes the first entry whose Name matches. Play returns that same entry, kept so
        // Update can call PlayNext on it.
        curSounds = GameSounds.Find(p => p.Name == soundName).Play(ASource);
        isEnabled = true;
    }

    public void Play(string soundName)
    {
        GameSounds.Find(p => p.Name == soundName).Play(ASource);
    }

    public void PlayRandom(string soundName)
    {
        GameSounds.Find(p => p.Name == soundName).PlayRandom(ASource);
    }

    public void Stop()
    {
        isEnabled = false;
        ASource.Stop();
    }
}
