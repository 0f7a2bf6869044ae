using System.Collections.Generic;
using UnityEngine;

namespace CarControl.Audio
{
    // The race code inside namespace CarControl names Audio.AudioPlayer, which binds to this
    // namespace; these give it the global Audio classes under that name.
    public class AudioPlayer : global::Audio.AudioPlayer
    {
    }

    public class AudioNameConst : global::Audio.AudioNameConst
    {
    }

    /// <summary>
    /// A car's own voice clips, which replace the driver's: Awake hands them to AudioPlayer under
    /// their clip names.
    /// </summary>
    public class DriverAudio : MonoBehaviour
    {
        public AudioClip[] Audios;

        public void Awake()
        {
            Dictionary<string, AudioClip> audios = new Dictionary<string, AudioClip>();
            if (Audios != null)
            {
                foreach (AudioClip clip in Audios)
                {
                    audios[clip.name] = clip;
                }
            }
            AudioPlayer.SetAudios(audios);
        }
    }
}
