/*
 * Holds the audio service's voice AudioSource in a registry, added to the service's own game
 * object on the registry's first read.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The audio sources the service plays through.
    /// </summary>
    public class AudioRegistry
    {
        public AudioSource voiceAudioSource;
    }

    public partial interface IAudioService
    {
        AudioRegistry audioRegistry { get; }
    }

    public partial class AudioService
    {
        AudioRegistry _audioRegistry;

        public AudioRegistry audioRegistry
        {
            // Caching the registry stops later reads from adding more AudioSource components.
            get { return _audioRegistry ?? (_audioRegistry = new AudioRegistry { voiceAudioSource = gameObject.AddComponent<AudioSource>() }); }
        }
    }
}
