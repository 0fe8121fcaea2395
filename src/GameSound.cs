/*
 * A named set of AudioClips, serializable for the Inspector, that plays its clips in list order on
 * a given AudioSource or plays one at random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class GameSound
{
    public string Name = string.Empty;
    public List<AudioClip> Sounds = new List<AudioClip>();
    public bool Loop;

    /// <summary>
    /// Clips not yet played in the current pass; Play refills it from Sounds.
    /// </summary>
    private Queue<AudioClip> audioQueue = new Queue<AudioClip>();
    private bool isEnabled;
    private AudioSource src;

    public GameSound Play(AudioSource source)
    {
        src = source;
        audioQueue.Clear();
        Sounds.ForEach(p=>audioQueue.Enqueue(p));
        PlayNext();
        return this;
    }

    public void PlayRandom(AudioSource source)
    {
        source.Stop();
        // Integer Range excludes Count, so any index from 0 to Count-1 can come up.
        source.clip = Sounds[UnityEngine.Random.Range(0, Sounds.Count)];
        source.Play();
    }

    public bool PlayNext()
    {
        if (audioQueue.Count > 0)
        {
            src.Stop();
            src.clip = audioQueue.Dequeue();
            src.Play();
            return true;
        }
        else if (Loop && Sounds.Count > 0)
        {
            Play(src);
            return true;
        }
        return false;
    }
}
