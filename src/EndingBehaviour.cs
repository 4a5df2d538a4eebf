/*
 * Marks one ending's scene content: it names its GameObject after its ending type, clears scream
 * clips when screamers are not allowed, records when its animation has finished, and in the editor
 * places itself on a grid relative to the ending being previewed.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class EndingBehaviour : MonoBehaviour
{
    private static readonly string screamSoundName = "Scream";

    public EndingData endingData;
    [System.NonSerialized]
    public bool animationCompleted;
    private static float spacing = 25f;

    private void OnValidate()
    {
        // Skips renaming when the object is not in a loaded scene, such as a prefab asset.
        if(gameObject.scene.IsValid())
        {
            RefreshEndingName();
        }
    }

    private void Start()
    {
        TryRemoveScreamerParts();
    }

    private void TryRemoveScreamerParts()
    {
        if (!Atto.Core.Get<IMainDatabaseOptionsService>().ScreamersAllowed)
        {
            RemoveScreamAudioSources();
        }
    }

    private void RemoveScreamAudioSources()
    {
        AudioSource[] sources = GetComponentsInChildren<AudioSource>(true);

        foreach (var source in sources)
        {
            // Only clips named Scream are cleared, on inactive children too; the AudioSources
            // themselves stay.
            if (source.clip != null && source.clip.name == screamSoundName)
            {
                source.clip = null;
            }
        }
    }

    public void AnimationCompleted()
    {
        animationCompleted = true;
    }

    public void RefreshEndingName()
    {
        // Pads the enum value to three digits, so value 7 gives a name starting with Ending007_
        // followed by the enum name.
        gameObject.name = $"Ending{((int)endingData.endingType).ToString("000")}_" + endingData.endingType.ToString();
    }

    [Button("Update Ending Position")]
    private void UpdatePosition()
    {
        int endingLoaded = (int)EndingDirector.currentLoadedEnding;
        int endingIndex = (int)endingData.endingType;
       
        Vector3 a = GetPositionForIndex(endingIndex);
        Vector3 b = GetPositionForIndex(endingLoaded);

        // Offsetting by the loaded ending's cell puts that ending at the origin.
        transform.position = a - b;
    }

    private Vector3 GetPositionForIndex(int index)
    {
        index = index - 1;
        int itemsPerRow = EndingDirector.instance.itemsPerRow;
        int x = Mathf.Abs(index) % itemsPerRow;
        // With itemsPerRow 5 and index 7: the shifted index 6 gives x 1 and y -1, so the position
        // is (0, -25); index 1 gives (-25, 0).
        int y = -Mathf.FloorToInt((float)index / (float)itemsPerRow);
        return new Vector3(x - 1, y) * spacing;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, new Vector3(spacing, spacing, 0.1f));
        Gizmos.color = Color.green * 0.75f;
        // The green box is the main camera's view: 2 × orthographicSize high and that times aspect
        // wide.
        Gizmos.DrawWireCube(transform.position, new Vector3(2 * Camera.main.orthographicSize * Camera.main.aspect, 2 * Camera.main.orthographicSize, 0.1f));
    }
}
