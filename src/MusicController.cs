/*
 * Keeps one music object across scene loads: the first to wake is stored statically and plays its
 * clip, later copies destroy themselves, and muting never stops playback.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{

	public static MusicController music;
	public AudioSource audioSource;
	public AudioClip audioClip;

	void Awake()
	{
		if (music == null)
		{
			DontDestroyOnLoad (gameObject);
			music = this;
			BackgroundMusic ();
		} 
		else if (music != this) 
		{
			Destroy (gameObject);
		}
	}

	public void MusicOn ()
	{
		audioSource.mute = false;
	}

	public void MusicOff () 
	{
		audioSource.mute = true;
	}

	public void BackgroundMusic()
	{
		audioSource.clip = audioClip;
		audioSource.Play ();
	}
}
