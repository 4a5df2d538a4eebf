/*
 * Shows a neutral, positive or negative sprite that follows the sign of a touch axis, which is
 * polled every frame. The sprite is only reassigned when the axis value changes.
 */
using UnityEngine;
using PlatformerPro;


[RequireComponent(typeof(TwoButtonTouchAxis) , typeof(SpriteRenderer))]
public class TouchAxisSpriteReplacement : MonoBehaviour 
{
    [SerializeField]
    private Sprite neutral;
    [SerializeField]
    private Sprite positive;
    [SerializeField]
    private Sprite negative;

    /// <summary>
    /// This starts at 0, so the renderer keeps its initial sprite until the axis first leaves zero.
    /// </summary>
    private float previousAxisValue;
    private float newAxisValue;

    private TwoButtonTouchAxis touchAxis;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        touchAxis = GetComponent<TwoButtonTouchAxis>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        ProcessTouchValue();
    }

    private void ProcessTouchValue()
    {
        newAxisValue = touchAxis.Value;
        if (previousAxisValue != newAxisValue)
        {
            ChangeSprite();
            previousAxisValue = newAxisValue;
        }
    }
    

    private void ChangeSprite()
    {
        // Only an exact zero counts as neutral; for example, 0.5 maps to positive and -0.5 to
        // negative.
        if (newAxisValue == 0f)
        {
            spriteRenderer.sprite = neutral;
        }
        else if( newAxisValue > 0f)
        {
            spriteRenderer.sprite = positive;
        }
        else
        {
            spriteRenderer.sprite = negative;
        }
    }
}
