/*
 * When a collider with a Hero component enters, passes itself to AmbientManager.ChangeAmbient; its
 * fields hold the music, loop point, transition time, lookup and bloom settings for that change.
 */
using UnityEngine;

using Sirenix.OdinInspector;
public class AmbientArea : TriggerArea {

	[FoldoutGroup("Ambient")]
	public AudioClip music;
	public AudioClip Music => music;
	/// <summary>
	/// Gives an empty string when no clip is assigned, so callers get a name without a null check.
	/// </summary>
	public string MusicName => music == null ? "" : music.name;

	[FoldoutGroup("Ambient")]
	public float transitionTime = 0.35f;

	[FoldoutGroup("Ambient")]
	public float musicLoopPoint;
	public float LoopAt => musicLoopPoint;

	[FoldoutGroup("Ambient")]
	public bool changeMusic = true;

	[FoldoutGroup("Ambient")]
	public LutInfo lutInfo;

	[FoldoutGroup("Ambient")]
	public float bloomIntensity;
	[FoldoutGroup("Ambient"),Range(0,1)]
	public float bloomThreeshold;

	protected override void OnTriggerEnterAction(Collider2D collider) {
		if (collider.GetComponent<Hero>() != null)
			EnterArea();
	}

	public void EnterArea() {
		AmbientManager.instance.ChangeAmbient(this);
	}

	public void RemoveMusic() {
		changeMusic = false;
	}
}
