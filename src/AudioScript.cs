/*
 * Plays clips from an inspector-filled list. An exact-name match either replaces the source's
 * current clip, which the solo methods can stop, or plays as an overlapping one-shot. A substring
 * match picks one matching clip at random. Unknown names only log a warning.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioScript : MonoBehaviour
{
    public List<AudioClip> _audioClips;
    private AudioSource _myAudioSource;

    // Use this for initialization
    void Start()
    {
        _myAudioSource = gameObject.AddComponent<AudioSource>();
        _myAudioSource.playOnAwake = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlaySoundSolo(string soundName)
    {
        foreach (AudioClip clip in _audioClips)
        {
            if (clip.name == soundName)
            {
                audio.clip = clip;
                audio.Play();
                return;
            }
        }

        Debug.LogWarning("No sound clip called: " + soundName);
    }

    public void StopSoundSolo()
    {
        audio.Stop();
    }

    public void PlaySound(string soundName)
    {
        foreach (AudioClip clip in _audioClips)
        {
            if (clip.name == soundName)
            {
                audio.PlayOneShot(clip);
                return;
            }
        }

        Debug.LogWarning("No sound clip called: " + soundName);
    }

    public void PlaySoundRandom(string soundContains)
    {
        // The substring match is case-sensitive, so "death" selects "death1" and "orc_death" but
        // not "Death2".
        List<AudioClip> matchingSounds = _audioClips.FindAll(p => p.name.Contains(soundContains));

        if (matchingSounds.Count == 0)
        {
            Debug.LogWarning("No sounds containing: " + soundContains);
            return;
        }

        // The int overload excludes the upper bound, so with 3 matches the index is 0, 1 or 2.
        int randomSelect = Random.Range(0, matchingSounds.Count);

        audio.PlayOneShot(matchingSounds[randomSelect]);
    }

}
