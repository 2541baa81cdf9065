/*
 * Keeps one persistent music controller across scene loads and stores the sound on/off choice in a
 * small text file. The first instance survives loads and reads the file; a later copy hands its
 * three sources to the survivor, restarts music there and destroys itself. Changing the setting
 * mutes or unmutes the sources and writes the file at once.
 */
using System.IO;
using UnityEngine;

public class Sound : MonoBehaviour {

	public static Sound instance;

	[System.Serializable]
	public class StateData
	{
		public bool soundEnabled = true;
	}
	
	public StateData state;
	
	public AudioSource main, success, failure;
	public AudioClip successStinger, failStinger;

	void Awake () 
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			Load ();
		}
		else if(instance != this)
		{
			// These sources belong to the newly loaded scene, so the survivor adopts them before
			// this copy is destroyed.
			instance.main = main;
			instance.success = success;
			instance.failure = failure;
			instance.StartPlaying();
			Destroy(gameObject);
		}
	}
	
	public void Save()
	{
		File.WriteAllText(Application.persistentDataPath + "/sound.dat", state.soundEnabled ? "1" : "0");
	}
	
	public void Load()
	{
		state = new StateData();

		if(File.Exists (Application.persistentDataPath + "/sound.dat"))
		{
			string text = File.ReadAllText(Application.persistentDataPath + "/sound.dat").Trim();
			// Only the text 0 turns sound off; any other contents leave it on.
			state.soundEnabled = text != "0";
		}

		StartPlaying();
	}

	public void StartPlaying()
	{
		main.mute = !state.soundEnabled;
		success.mute = !state.soundEnabled;
		failure.mute = !state.soundEnabled;
		main.loop = true;
		main.Play();
	}

	public void Toggle()
	{
		SetSoundEnabled(!state.soundEnabled);
	}

	public void SetSoundEnabled(bool soundEnabled)
	{
		state.soundEnabled = soundEnabled;
		main.mute = !state.soundEnabled;
		success.mute = !state.soundEnabled;
		failure.mute = !state.soundEnabled;
		Save();
	}

	public bool SoundEnabled
	{
		get
		{
			return state.soundEnabled;
		}
	}

	public void PlaySuccess()
	{
		main.Stop();
		success.PlayOneShot(successStinger);
		// The source's own clip is scheduled 1.2 seconds after the stinger starts.
		success.PlayScheduled(AudioSettings.dspTime + 1.2f);
	}

	public void PlayFailure()
	{
		main.Stop();
		failure.PlayOneShot(failStinger);
		failure.PlayScheduled(AudioSettings.dspTime + 1.2f);
	}

	public void Stop()
	{
		main.Stop();
	}
}
