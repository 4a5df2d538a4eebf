using UnityEngine;

/// <summary>
/// Launches its ending when the hero enters; fall endings are skipped while the hero carries the
/// chicken.
/// </summary>
[RequireComponent(typeof(EndLauncher))]
public class EndTrigger : TriggerArea
{
    [SerializeField]
    bool isFallEnding; //is different, the hero cannot have chicken item to trigger the ending, he jumps in this ending

    EndLauncher launcher;
    bool launched;

    private void Awake()
    {
        launcher = GetComponent<EndLauncher>();
    }

    /// <summary>
    /// Re-reads the launcher because Awake does not run in the editor.
    /// </summary>
    void OnValidate()
    {
        launcher = GetComponent<EndLauncher>();
        if (gameObject.scene.IsValid() && launcher != null)
        {
            gameObject.name = ((int)launcher.ending).ToString() + "_" + launcher.ending.ToString() + "_End";
        }
    }

    protected override void OnTriggerEnterAction(Collider2D collision)
    {
        Hero hero = collision.gameObject.GetComponent<Hero>();

        if (hero != null)
        {
            if (!isFallEnding || !hero.HasItem(ItemTypes.Chicken))
            {
                Debug.Log("Ending triggered, running ending: " + launcher.ending.ToString());
                RunTrigger();
            }
            else
            {
                Debug.Log("Ending was not triggered because of chicken item: " + launcher.ending.ToString());
            }
        }
    }

    /// <summary>
    /// Stay makes the same hero and chicken checks as enter, and launches the ending only once.
    /// </summary>
    protected override void OnTriggerStayAction(Collider2D collider)
    {
        if (!launched)
            OnTriggerEnterAction(collider);
    }

    private void RunTrigger()
    {
        launched = true;
        launcher.LaunchEnding();
    }
}
