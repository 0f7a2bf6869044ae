using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a scene behind a fade: the screen fades out over fadeLength, the scene loads, then it
/// fades back in. The fade runs on real time, so it also works while the race is paused.
/// </summary>
public class LevelLoadFade : MonoBehaviour
{
    private const float DefaultFadeLength = 0.3f;

    public static void FadeAndLoadLevel(string level)
    {
        FadeAndLoadLevel(level, DefaultFadeLength);
    }

    public static void FadeAndLoadLevel(string level, float fadeLength)
    {
        FadeAndLoadLevel(level, true, true, fadeLength);
    }

    /// <summary>
    /// fadeOut fades the current scene out before the load, fadeIn fades the new one in.
    /// </summary>
    public static void FadeAndLoadLevel(string level, bool fadeIn, bool fadeOut, float fadeLength)
    {
        GameObject go = new GameObject("LevelLoadFade");
        DontDestroyOnLoad(go);
        LevelLoadFade fade = go.AddComponent<LevelLoadFade>();
        fade.StartCoroutine(fade.DoFade(level, fadeIn, fadeOut, fadeLength));
    }

    private IEnumerator DoFade(string level, bool fadeIn, bool fadeOut, float fadeLength)
    {
        // Opacity of the fade over the screen: 0 clear, 1 covered.
        float alpha = 0f;
        float start = Time.realtimeSinceStartup;
        while (fadeOut && alpha < 1f)
        {
            yield return null;
            alpha = Mathf.Min(1f, (Time.realtimeSinceStartup - start) / fadeLength);
        }
        Application.LoadLevel(level);
        start = Time.realtimeSinceStartup;
        alpha = fadeIn ? 1f : 0f;
        while (alpha > 0f)
        {
            yield return null;
            alpha = Mathf.Max(0f, 1f - (Time.realtimeSinceStartup - start) / fadeLength);
        }
        Destroy(gameObject);
    }
}
