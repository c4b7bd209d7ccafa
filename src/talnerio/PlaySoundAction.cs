using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace talnerio
{
    /// <summary>
    /// Music that carries on across scene loads. Play fades a clip in on its channel; Crossfade
    /// fades the channel's clip out while the new one fades in on a second source.
    /// </summary>
    public class PlaySoundAction : MonoBehaviour
    {
        public enum SoundActionType { Play, Crossfade }
        public enum SoundChannel { Music }

        static PlaySoundAction instance;

        /// <summary>
        /// For each channel, the source that plays it and the spare one a crossfade fades in on.
        /// </summary>
        readonly Dictionary<SoundChannel, AudioSource[]> channels = new Dictionary<SoundChannel, AudioSource[]>();

        public static void PlaySound(AudioClip clip, SoundActionType action, SoundChannel channel, float volume, bool loop = false, float fadeDuration = 1f)
        {
            if (instance == null)
            {
                var owner = new GameObject("PlaySoundAction");
                DontDestroyOnLoad(owner);
                instance = owner.AddComponent<PlaySoundAction>();
            }
            if (!instance.channels.TryGetValue(channel, out var sources))
            {
                sources = new[] { instance.gameObject.AddComponent<AudioSource>(), instance.gameObject.AddComponent<AudioSource>() };
                instance.channels[channel] = sources;
            }
            instance.StopAllCoroutines();

            AudioSource fadingOut = null;
            if (action == SoundActionType.Crossfade)
            {
                fadingOut = sources[0];
                sources[0] = sources[1];
                sources[1] = fadingOut;
            }
            else
            {
                sources[1].Stop();
            }

            var source = sources[0];
            source.Stop();
            source.clip = clip;
            source.loop = loop;
            source.volume = 0;
            source.Play();
            instance.StartCoroutine(instance.Fade(source, volume, fadingOut, fadeDuration));
        }

        IEnumerator Fade(AudioSource fadingIn, float volume, AudioSource fadingOut, float duration)
        {
            float startVolume = fadingOut != null ? fadingOut.volume : 0;
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                fadingIn.volume = volume * time / duration;
                if (fadingOut != null)
                {
                    fadingOut.volume = startVolume * (1 - time / duration);
                }
                yield return null;
            }

            fadingIn.volume = volume;
            if (fadingOut != null)
            {
                fadingOut.volume = 0;
                fadingOut.Stop();
            }
        }
    }
}
