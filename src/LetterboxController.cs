/*
 * Extends the ProCamera2D letterbox with tweens between a minimum and a maximum amount, and
 * mirrors the current Amount onto a canvas panel each frame.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;

public class LetterboxController : ProCamera2DLetterbox
{
	[SerializeField]
	[MinMaxSlider(0, 0.5f, false)]
	public Vector2 letterboxRange;

	[SerializeField]
	public float animationTime;

	[SerializeField]
	public RectTransform letterboxCanvasPanel;

	[Button]
    public void Activate(bool value = true)
    {
		if(!value)
			Deactivate();
		else
			TweenTo(letterboxRange.y, animationTime);
    }

	[Button]
    public void Deactivate()
    {
        TweenTo(letterboxRange.x, animationTime);
    }

	private void LateUpdate()
	{
		// An Amount of 0.1 puts the vertical anchors at 0.1 and 0.9; the slider's 0.5 cap keeps
		// them from crossing.
		letterboxCanvasPanel.anchorMax = new Vector2(1.0f, 1.0f - Amount);
		letterboxCanvasPanel.anchorMin = new Vector2(0, Amount);
	}
}
