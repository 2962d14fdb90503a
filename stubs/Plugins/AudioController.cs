// Stand-in for the audio toolkit's AudioController (outside code, not rebuilt): plays a named clip on the
// scene's AudioController object at a global volume.
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] clips;
    static float volume = 1f;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static void Play(string audioID)
    {
        AudioController controller = FindObjectOfType<AudioController>();
        if (controller == null || volume <= 0f) return;
        foreach (AudioClip clip in controller.clips)
        {
            if (clip.name != audioID) continue;
            controller.audioSource.clip = clip;
            controller.audioSource.Play();
            return;
        }
        Debug.Log("AudioController: no audio item " + audioID);
    }

    public static void SetGlobalVolume(float v)
    {
        volume = v;
    }
}
