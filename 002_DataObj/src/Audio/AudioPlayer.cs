using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// The race sounds: one-shot effects, the looping background music and the looping engine-state
    /// sound. A name is looked up among the clips the car or driver imported, else loaded from the
    /// shared race folder. Nothing starts while the music setting is off.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
        const string CommonPath = "Audios/DriverSound/PlayingCommon/";

        static Dictionary<string, AudioClip> _audios = new Dictionary<string, AudioClip>();
        static AudioPlayer _instance;

        AudioSource _music;
        AudioSource _carState;

        /// <summary>
        /// Made on first use in the running scene, so it goes away with the scene.
        /// </summary>
        static AudioPlayer Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("AudioPlayer");
                    _instance = go.AddComponent<AudioPlayer>();
                    _instance._music = go.AddComponent<AudioSource>();
                    _instance._music.loop = true;
                    _instance._carState = go.AddComponent<AudioSource>();
                    _instance._carState.loop = true;
                }
                return _instance;
            }
        }

        /// <summary>
        /// Replaces the clips of the previous car or driver.
        /// </summary>
        public static void SetAudios(Dictionary<string, AudioClip> audios)
        {
            _audios = audios;
        }

        static AudioClip GetClip(string name)
        {
            AudioClip clip;
            if (!_audios.TryGetValue(name, out clip))
            {
                clip = Resources.Load(CommonPath + name) as AudioClip;
            }
            return clip;
        }

        public static void PlayAudio(string name)
        {
            if (GlobalData.IsMusicOn)
            {
                NGUITools.PlaySound(GetClip(name));
            }
        }

        /// <summary>
        /// Loops the named music; null stops it.
        /// </summary>
        public static void PlayMusic(string name)
        {
            PlayLoop(Instance._music, name);
        }

        /// <summary>
        /// Loops the named engine-state sound; null stops it.
        /// </summary>
        public static void PlayCarState(string name)
        {
            PlayLoop(Instance._carState, name);
        }

        static void PlayLoop(AudioSource source, string name)
        {
            source.Stop();
            source.clip = null;
            if (name != null && GlobalData.IsMusicOn)
            {
                source.clip = GetClip(name);
                source.Play();
            }
        }

        /// <summary>
        /// Pauses or resumes the looping sounds; a stopped one has no clip and stays silent.
        /// </summary>
        public static void Pause(bool pause)
        {
            AudioPlayer player = Instance;
            if (pause)
            {
                player._music.Pause();
                player._carState.Pause();
            }
            else
            {
                player._music.Play();
                player._carState.Play();
            }
        }
    }
}
