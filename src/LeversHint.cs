/*
 * Blinks this object's direct children three times with a DOTween sequence. A showing flag keeps
 * overlapping requests from starting a second sequence, and the children start hidden.
 */
using DG.Tweening;
using UnityEngine;

public class LeversHint : MonoBehaviour{

	bool showing;

    private void Start()
    {
        HideDots();
    }

    /// <summary>
    /// Entry point by name, matching the default message SwitchArea sends with SendMessage.
    /// </summary>
    public void Activate_()
    {
        ShowHint();
    }

	public void ShowHint(){
		if (!showing) {
			Debug.Log ("Show hint");
			showing = true;
			Sequence sequence = DOTween.Sequence ();
			// Callbacks alternate every 0.333 seconds: shown at 0, 0.666 and 1.333, hidden at
			// 0.333, 1 and 1.666.
			sequence.InsertCallback (0, DisplayDots);
            sequence.InsertCallback(0.333f, HideDots);
            sequence.InsertCallback(0.666f, DisplayDots);
            sequence.InsertCallback(1f, HideDots);
            sequence.InsertCallback(1.333f, DisplayDots);
            sequence.InsertCallback(1.666f, HideDots);

            // Appended after the last callback, so the hint can be replayed only after it has
            // fully finished.
            sequence.AppendCallback (() => {
				showing = false;
			});
        }
	}

	void DisplayDots(){
        foreach(Transform t in transform)
            t.gameObject.SetActive(true);
    }

	void HideDots(){
        foreach (Transform t in transform)
            t.gameObject.SetActive(false);
    }
}
