/*
 * Keeps one sound-effect object across scene loads, with the same first-instance-wins check as the
 * music object but without starting playback. Each effect method loads a fixed slot of the clip
 * array into the one shared source and plays it, so a new effect cuts off whatever was still
 * sounding. Muting holds for every effect until it is undone.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

	public static SoundController sound;
	public AudioSource audioSource;
	/// <summary>
	/// Methods read fixed slots 0 to 27, so the array needs at least 28 clips in that order, or a
	/// call to a missing slot throws IndexOutOfRangeException.
	/// </summary>
	public AudioClip[] audioClip;

	/// <summary>
	/// A copy from a reloaded scene destroys itself here, so the first instance stays the only one
	/// reached through the static field.
	/// </summary>
	void Awake()
	{
		if (sound == null)
		{
			DontDestroyOnLoad (gameObject);
			sound = this;
		} 
		else if (sound != this) 
		{
			Destroy (gameObject);
		}
	}

	public void SoundOn ()
	{
		audioSource.mute = false; 
	}

	public void SoundOff () {

		audioSource.mute = true; 
	}

	public void BlueDragon()
	{
		audioSource.clip = audioClip[0];
		audioSource.Play (); 
	}

	public void BlueStone()
	{
		audioSource.clip = audioClip[1];
		audioSource.Play (); 
	}

	public void Break()
	{
		audioSource.clip = audioClip[2];
		audioSource.Play (); 
	}

	public void CanLight()
	{
		audioSource.clip = audioClip[3];
		audioSource.Play (); 
	}

	public void Click()
	{
		audioSource.clip = audioClip[4];
		audioSource.Play (); 
	}

	public void DockOver()
	{
		audioSource.clip = audioClip[5];
		audioSource.Play (); 
	}

	public void Egg()
	{
		audioSource.clip = audioClip[6];
		audioSource.Play (); 
	}

	public void Excellent()
	{
		audioSource.clip = audioClip[7];
		audioSource.Play (); 
	}

	public void Exchange()
	{
		audioSource.clip = audioClip[8];
		audioSource.Play (); 
	}

	public void Fail()
	{
		audioSource.clip = audioClip[9];
		audioSource.Play (); 
	}

	public void Fall()
	{
		audioSource.clip = audioClip[10];
		audioSource.Play (); 
	}

	public void Fatastic()
	{
		audioSource.clip = audioClip[11];
		audioSource.Play (); 
	}

	public void FireBomb()
	{
		audioSource.clip = audioClip[12];
		audioSource.Play (); 
	}

	public void LightBomb()
	{
		audioSource.clip = audioClip[13];
		audioSource.Play (); 
	}

	public void Lose()
	{
		audioSource.clip = audioClip[14];
		audioSource.Play (); 
	}

	public void Magic()
	{
		audioSource.clip = audioClip[15];
		audioSource.Play (); 
	}

	public void MenuPop()
	{
		audioSource.clip = audioClip[16];
		audioSource.Play (); 
	}

	public void NewDragonGet()
	{
		audioSource.clip = audioClip[17];
		audioSource.Play (); 
	}

	public void Nice()
	{
		audioSource.clip = audioClip[18];
		audioSource.Play (); 
	}

	public void PauseOut()
	{
		audioSource.clip = audioClip[19];
		audioSource.Play (); 
	}

	public void PinkDragon()
	{
		audioSource.clip = audioClip[20];
		audioSource.Play (); 
	}

	public void SaveDragon()
	{
		audioSource.clip = audioClip[21];
		audioSource.Play (); 
	}

	public void Shoot()
	{
		audioSource.clip = audioClip[22];
		audioSource.Play (); 
	}

	public void UseGameItem()
	{
		audioSource.clip = audioClip[23];
		audioSource.Play (); 
	}

	public void Win()
	{
		audioSource.clip = audioClip[24];
		audioSource.Play (); 
	}

	public void Wonderfull()
	{
		audioSource.clip = audioClip[25];
		audioSource.Play (); 
	}

	/// <summary>
	/// Slots 0 to 25 follow the method names alphabetically; this slot and the last break that
	/// order, so sorting the clips by name would give these two methods the wrong sounds.
	/// </summary>
	public void Throught()
	{
		audioSource.clip = audioClip[26];
		audioSource.Play (); 
	}

	public void GotGameItem()
	{
		audioSource.clip = audioClip[27];
		audioSource.Play (); 
	}
}
