/*
 * Plays sound effects through the attached AudioSource, picking a random clip from a group in
 * rClips; Awake caches that source, which Start and every other method then use. currentClip
 * records the last requested group so callers can ask whether it is still sounding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

public class SFXManager : MonoBehaviour
{
	public bool playFirstOnAwake;

	public randomClips[] rClips;

	public AudioClip[] clips;
	public string[] clipsNames;

	AudioSource audioSource;

	int currentClip;

	// Use this for initialization
	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	// Use this for initialization
	void Start()
	{
		setVolume();

		if (playFirstOnAwake)
		{
			playClip(0);
		}
	}

	public void setVolume()
	{
		audioSource.volume = SaveManager.instance.saveState.SFXVolume;
	}

	public void playClip(int clipId)
	{
		currentClip = clipId;

		// Integer Random.Range excludes its maximum, so a group of 3 clips gives c of 0, 1 or 2.
		int c = UnityEngine.Random.Range(0, rClips[clipId].clips.Length);

		audioSource.PlayOneShot(rClips[clipId].clips[c]);
	}

	public void stopClip()
	{
		audioSource.Stop();
	}

	public bool isPlaying()
	{
		return audioSource.isPlaying;
	}

	public bool isPlayingSame(int clipId)
	{
		return audioSource.isPlaying && currentClip == clipId;
	}

	public void playClipIfNotPlaying(int clipId)
	{
		if (!isPlaying())
		{
			playClip(clipId);
		}
	}

	void loadClips()
	{
		for (int i = 0; i < clipsNames.Length; i++)
		{
			// Each name expects three files suffixed _0 to _2, loaded into slots 0 to 2 of the
			// rClips group with the same index.
			StartCoroutine(LoadBackgroundClip(clipsNames[i] + "_0.wav", i, 0));
			StartCoroutine(LoadBackgroundClip(clipsNames[i] + "_1.wav", i, 1));
			StartCoroutine(LoadBackgroundClip(clipsNames[i] + "_2.wav", i, 2));
		}
	}

	System.Collections.IEnumerator LoadBackgroundClip(string musicFile, int id, int c)
	{
		string url = "file://" + Application.streamingAssetsPath + "/SFX/" + musicFile;

		Debug.Log(url + " /// " + Application.streamingAssetsPath);

		WWW www = new WWW(url);

		yield return www;

		rClips[id].clips[c] = www.GetAudioClip(false, false);
		rClips[id].clips[c].name = musicFile;
	}
}
