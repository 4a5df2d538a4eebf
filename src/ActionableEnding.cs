/*
 * Offers an ending as an interaction. While the hero is inside the trigger and the spot is
 * actionable, it registers itself as the hero's interactable. Interact then fires the UnityEvent,
 * launches the sibling EndLauncher, clears that registration and can hide the hero.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActionableEnding : TriggerArea, IInteractable
{
    [SerializeField]
    UnityEvent onAction;
    [SerializeField]
    bool dissapearHero;
    [SerializeField]
    bool triggerOnce; //is actionable false once the ending is unlocked

    EndLauncher launcher;

    private void Awake()
    {
        launcher = GetComponent<EndLauncher>();
    }

    bool isActionable;
    private void Start()
    {
        // Computed once; with triggerOnce set and the ending already unlocked this is false and
        // the area never registers, otherwise it is true.
        isActionable = !launcher.IsUnlocked || !triggerOnce;
    }

    private void OnValidate()
    {
        if (gameObject.scene.IsValid() && launcher != null)
        {
            gameObject.name = ((int)launcher.ending).ToString() + "_" + launcher.ending.ToString() + "_End";
        }
    }

    protected override void OnTriggerEnterAction(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject && isActionable)
        {
            Hero.instance.Interactable = this;
        }
    }

    protected override void OnTriggerExitAction(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject && isActionable)
        {
            Hero.instance.Interactable = null;
        }
    }

    public bool IsInteractionAvailable => requirementsAreMet;

    public void Interact()
    {
        onAction.Invoke();
        // Looks the launcher up again with a null-conditional, so a missing EndLauncher just skips
        // the launch.
        GetComponent<EndLauncher>()?.LaunchEnding();
        Hero.instance.Interactable = null;

        if (dissapearHero)
        {
            Hero.instance.Visible = false;
        }
    }
}
