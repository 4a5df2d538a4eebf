/*
 * Records kills during play and switches narration variants in CameraEndingPath by fixed step
 * index. Step 4 follows a dragon kill, step 6 a king kill, and step 1 the princess and janitor
 * kills.
 */
using UnityEngine;

public class EndNarrativePicker : MonoBehaviour
{
    [SerializeField] private GameObject kingNotDead;
    [SerializeField] private CameraEndingPath cameraEndingPath;
    private bool janitorIsDeath;
    private bool princessIsDeath;

    public void OnKillDragon()
    {
        cameraEndingPath.SetNarrativeVariant(4, 1);
    }

    public void OnKillKing()
    {
        cameraEndingPath.SetNarrativeVariant(6, 1);
        kingNotDead.SetActive(false);
    }

    public void OnKillPrincess()
    {
        princessIsDeath = true;
        // Variant 2 is set once both flags are true, whichever kill comes second. A janitor kill
        // alone changes nothing.
        if (janitorIsDeath)
        {
            //both death
            cameraEndingPath.SetNarrativeVariant(1, 2);
        }
        else
        {
            cameraEndingPath.SetNarrativeVariant(1, 1);
        }
    }

    public void OnKillJanitor()
    {
        janitorIsDeath = true;
        if (princessIsDeath)
        {
            cameraEndingPath.SetNarrativeVariant(1, 2);
        }
    }
}
