using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    void Awake()
    {
        // Each sound gets its own source.
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = s.mixerGroup;
        }
    }

    public void Play(string sound)
    {
        Sound s = System.Array.Find(sounds, item => item.name == sound);
        // A scene without the sound still runs.
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found");
            return;
        }

        // Volume and pitch vary at random by up to half their variance either way.
        s.source.volume = s.volume * (1f + Random.Range(-s.volumeVariance / 2f, s.volumeVariance / 2f));
        s.source.pitch = s.pitch * (1f + Random.Range(-s.pitchVariance / 2f, s.pitchVariance / 2f));
        s.source.Play();
    }
}
