/*
 * Lets one occupant use the bed. Activate stores the occupant and its leave condition, hides the
 * hero and shows the full sprite. Update keeps the occupant at the bed's position each frame and
 * calls Leave once the condition returns true. After timeToFallAsleep seconds with the requirement
 * met, it blocks hero input and loads the configured ending.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

public class Bed : SerializedMonoBehaviour, IActivable
{
    public ITriggerRequirement sleepRequirement;
    public Sprite emptyBedSprite, fullBedSprite;
    public EndingTypes endingAfterWaitForSleep;
    /// <summary>
    /// Stays at float.MaxValue until Activate records the current time.
    /// </summary>
    float activationTime = float.MaxValue;
    public float timeToFallAsleep = 10;

    GameObject currentContent;
    SpriteRenderer spriteRenderer;
    Func<bool> LeaveCondition;

    bool asleep;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (currentContent != null && LeaveCondition != null)
        {
            currentContent.transform.position = transform.position;
            if (LeaveCondition())
            {
                Leave();
            }

            if (endingAfterWaitForSleep != EndingTypes.None)
            {
                if (Time.time - activationTime > timeToFallAsleep && !asleep)
                {
                    if (sleepRequirement == null || sleepRequirement.CheckRequirement())
                    {
                        // Set once so the ending loads a single time; nothing in this class clears
                        // it.
                        asleep = true;
                        Hero.instance.InputState = HeroInputState.Blocked;
                        GameplayDirector.LoadEnding(endingAfterWaitForSleep, 0.5f);
                    }
                }
            }
        }
    }

    public void Activate(GameObject requester, Func<bool> deactivateCondition)
    {
        // Requests made while the bed is occupied are ignored, so the first occupant stays.
        if (currentContent == null)
        {
            activationTime = Time.time;
            LeaveCondition = deactivateCondition;
            currentContent = requester;
            ShowSprites(false);
            spriteRenderer.sprite = fullBedSprite;
        }
    }

    public void Leave()
    {
        if (currentContent != null)
        {
            ShowSprites();
            currentContent = null;
            spriteRenderer.sprite = emptyBedSprite;
            LeaveCondition = null;
        }
    }

    void ShowSprites(bool show = true)
    {
        // Always toggles the hero's visibility, even when the requester is some other object.
        Hero.instance.Visible = show;
    }
}
