/*
 * Switches between an idle look and a walking look, each made of a sprite renderer plus an
 * animator. Only one pair is enabled at a time, and Start begins with idle. The isWalking flag
 * guards each switch, so repeated calls do nothing. Activate_ only starts the walking look;
 * nothing here moves the object.
 */
using UnityEngine;

public class DarkLord : MonoBehaviour
{
    public SpriteRenderer idleSprite;
    public SpriteRenderer walkingSprite;

    public Animator idleAnimator;
    public Animator walkingAnimator;

    public bool isWalking;

    // Start is called before the first frame update
    void Start()
    {
        isWalking = false;

        idleSprite.enabled = true;
        walkingSprite.enabled = false;
        idleAnimator.enabled = true;
        walkingAnimator.enabled = false;
    }

    public void Activate_()
    {
        StartWalking();
    }

    private void StartWalking()
    {
        if (!isWalking)
        {
            isWalking = true;

            idleSprite.enabled = false;
            walkingSprite.enabled = true;
            idleAnimator.enabled = false;
            walkingAnimator.enabled = true;
        }
    }

    private void StopWalking()
    {
        if (isWalking)
        {
            isWalking = false;

            idleSprite.enabled = true;
            walkingSprite.enabled = false;
            idleAnimator.enabled = true;
            walkingAnimator.enabled = false;
        }
    }
}
