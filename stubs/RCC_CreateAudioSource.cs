// Small working replacement for the audio helper of the car-controller package the game was made
// with, which no registry serves; written from the scripts' calls. Distances and the clean-up after
// playing are not kept: the engine stand-in plays no sound.
using UnityEngine;

public static class RCC_CreateAudioSource
{
    /// <summary>
    /// Adds a child object named audioName to go, with an AudioSource holding the clip and volume;
    /// plays it when playNow is set and returns it.
    /// </summary>
    public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
    {
        var audioObject = new GameObject(audioName);
        audioObject.transform.SetParent(go.transform);
        audioObject.transform.localPosition = Vector3.zero;

        AudioSource source = audioObject.AddComponent<AudioSource>();
        source.clip = audioClip;
        source.volume = volume;
        source.loop = loop;
        if (playNow)
            source.Play();
        return source;
    }
}
