using System.Collections.Generic;
using UnityEngine;

namespace CarControl.Audio
{
    // The race code inside namespace CarControl names Audio.AudioPlayer, which binds to this
    // namespace; this gives it the global Audio class under that name.
    public class AudioPlayer : global::Audio.AudioPlayer
    {
    }

    public class AudioNameConst
    {
        /// <summary>
        /// The sound of the comboCount-th near miss in a row.
        /// </summary>
        public static string ChaX(int comboCount)
        {
            return "Cha" + comboCount;
        }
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
