/*
 * Replays the attached audio source after it has been silent for timeBetweenPlays seconds of
 * unscaled time, so time scale and pausing don't affect the wait.
 */
using UnityEngine;

public class ArcadeModeTitleMusic : MonoBehaviour {

	AudioSource audioSource;

	public float timeBetweenPlays = 60;
	float playTimer;

	void Awake () {
		audioSource = GetComponent<AudioSource>();
	}

	void Update () {
		if(!audioSource.isPlaying)
		{
			playTimer += Time.unscaledDeltaTime;
		}

		if(playTimer >= timeBetweenPlays)
		{
			playTimer = 0;
			audioSource.Play();
		}
	}
}
