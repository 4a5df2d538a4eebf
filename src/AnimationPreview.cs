/*
 * Plays a frame sequence on this object's Image, using 12-pixel sprites cut from a 6x6 grid of the
 * RawImage's texture and cut again whenever that texture changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationPreview : MonoBehaviour
{
	private UnityEngine.UI.Image target;

	public RawImage source;

	public AnimationPreviewFrame[] frames;

	private float timer;

	private Texture2D currentTarget;

	private Sprite[] sprites;

	private int currentIndex;

	private void Awake()
	{
		target = GetComponent<Image>();
	}

	private void Update()
	{
		if (currentTarget != null && frames.Length > 0)
		{
			timer += Time.deltaTime;
			if (timer > frames[currentIndex].duration)
			{
				// Subtracting keeps the leftover time, so timing doesn't drift; at most one frame
				// advances per Update.
				timer -= frames[currentIndex].duration;
				currentIndex++;
				if (currentIndex > frames.Length - 1)
				{
					currentIndex = 0;
				}
			}
			target.sprite = sprites[frames[currentIndex].frame];
		}
		if (currentTarget != (Texture2D)source.texture)
		{
			currentTarget = (Texture2D)source.texture;
			sprites = new Sprite[36];
			for (int i = 0; i < 6; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					// Column i and row j count from the texture's bottom-left corner, so i=2, j=1
					// gives rect (24,12) and index 8.
					Rect rect = new Rect(i * 12, j * 12, 12f, 12f);
					sprites[i + 6 * j] = Sprite.Create(currentTarget, rect, Vector2.one * 0.5f);
				}
			}
		}
	}
}
