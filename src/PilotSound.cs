/*
 * Creates a child AudioSource in Awake and publishes it as the static pilotSoundSource, which
 * GameManager mutes and restores. After four seconds, a coroutine picks a random clip from myList
 * every 10 to 49 seconds and plays it only when the source is silent.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;


public class PilotSound : MonoBehaviour
{
    public bool loopOneMusic;
    public bool randomPlay;
    public float volume = 1.0f;
    int myIterator = 0;
    public static AudioSource pilotSoundSource;
    public List<AudioClip> myList = new List<AudioClip>();
    private AudioClip currentAudio;

    void Awake()
    {
        Debug.Log(myList.Capacity);


        // currentAudio is still unset here, so the source starts with no clip.
        pilotSoundSource = CreateAudioSource(currentAudio, loopOneMusic, volume);
    }

    void Start()
    {
        StartCoroutine(PlayRandomSounds());
    }
    IEnumerator PlayRandomSounds()
    {
        yield return new WaitForSeconds(4);
        while (true)
        {
            // myList must not be empty, because Random.Range(0, 0) returns 0 and the index then
            // throws.
            currentAudio = myList[Random.Range(0, myList.Count)];
            pilotSoundSource.clip = currentAudio;
            if (!pilotSoundSource.isPlaying)
            {
                pilotSoundSource.PlayOneShot(currentAudio);



            }
            // The integer overload excludes the maximum, so waits run from 10 to 49 seconds.
            yield return new WaitForSeconds(Random.Range(10, 50));
        }
    }

    AudioSource CreateAudioSource(AudioClip clip, bool loop, float volume)
    {
        GameObject musicTrackInstance = new GameObject("_PilotSounds");
        musicTrackInstance.transform.parent = transform;
        musicTrackInstance.transform.localPosition = Vector3.zero;
        musicTrackInstance.transform.localRotation = Quaternion.identity;
        musicTrackInstance.AddComponent(typeof(AudioSource));
        musicTrackInstance.audio.clip = clip;
        musicTrackInstance.audio.loop = loop;
        musicTrackInstance.audio.volume = volume;
        musicTrackInstance.audio.Play();

        return musicTrackInstance.audio;
    }
}
