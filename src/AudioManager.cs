/*
 * Keeps one looping music source and one effects source on a GameObject named AudioManager,
 * loading clips from Resources under "sound/". GetInstance builds a new manager when the old music
 * source has been destroyed. ChangeBGM restarts playback only for a new name and just unpauses for
 * the same one.
 */
using UnityEngine;

//背景音乐和音效
public class AudioManager
{
	static AudioManager _instance;
	AudioSource bgm;
	AudioSource sound;
	string bgmname = string.Empty;

	public static AudioManager GetInstance()
	{
		// A destroyed Unity component converts to false, which triggers the rebuild.
		if (_instance == null || !_instance.bgm) {
			_instance = new AudioManager();
		}
		return _instance;
	}

	AudioManager()
	{
		GameObject go = new GameObject("AudioManager");
		bgm = go.AddComponent<AudioSource>();
		bgm.loop = true;
		sound = go.AddComponent<AudioSource>();
	}

	public AudioClip GetSound(string name)
	{
		return Resources.Load("sound/" + name) as AudioClip;
	}

	public void ChangeBGM(string name)
	{
		if (bgmname == name) {
			bgm.UnPause();
			return;
		}
		bgmname = name;
		bgm.clip = GetSound(name);
		bgm.Play();
	}

	public void PauseBGM()
	{
		bgm.Pause();
	}

	public void ContinueBGM()
	{
		bgm.UnPause();
	}

	public void StopBGM()
	{
		bgm.Stop();
		// Clearing the name makes the next ChangeBGM play from the start, even with the same name.
		bgmname = string.Empty;
	}

	public void PlaySound(string name)
	{
		sound.PlayOneShot(GetSound(name));
	}

	public void SetVolume(float v)
	{
		bgm.volume = v;
	}
}
