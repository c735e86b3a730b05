using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives each registered audio source the set volume and loads sound clips from
/// StreamingAssets/Sounds.
/// </summary>
public class AudioManager : UnitySingleton<AudioManager>
{
    public float Volume = 1f;
    private readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

    public void RegisterAudioSource(AudioSource audioSource, float volume)
    {
        audioSource.volume = volume * Volume;
    }

    /// <summary>
    /// Loads the clip "Sounds/&lt;fileName&gt;.wav" (kept for later calls with cache), puts it on
    /// the source, plays it when asked and hands it to onLoaded. A missing file logs a warning.
    /// </summary>
    public void GetClipStreamingAssets(string fileName, AudioSource audioSource, bool play, bool loop, Action<AudioClip> onLoaded, bool cache)
    {
        if (!_clips.TryGetValue(fileName, out var clip))
        {
            var www = new WWW("file://" + Application.streamingAssetsPath + "/Sounds/" + fileName + ".wav");
            if (www.error != null)
            {
                Debug.LogWarning("No sound " + fileName + ": " + www.error);
                return;
            }
            clip = www.GetAudioClip();
            if (cache)
                _clips[fileName] = clip;
        }

        if (audioSource != null)
        {
            audioSource.clip = clip;
            audioSource.loop = loop;
            if (play)
                audioSource.Play();
        }
        onLoaded?.Invoke(clip);
    }
}
