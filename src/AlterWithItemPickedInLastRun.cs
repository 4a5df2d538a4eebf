/*
 * Shows or hides this object by whether one item gets picked: it starts visible only in HideIfTrue
 * mode, and a matching item-picked event makes it visible only in DisplayIfTrue mode.
 */
using Atto;
using UnityEngine;

public class AlterWithItemPickedInLastRun : MonoBehaviour
{
    [SerializeField] private ProgressAlterationType alterationType;
    [SerializeField] private ItemTypes item;

    void Awake()
    {
        Core.Get<IEventService>().Suscribe<E_SetItemPicked>(gameObject, OnItemPicked);
    }

    void Start()
    {
        gameObject.SetActive(alterationType == ProgressAlterationType.HideIfTrue);
    }

    private void OnItemPicked(E_SetItemPicked e)
    {
        if (e.item != item) return;
        
        gameObject.SetActive(alterationType == ProgressAlterationType.DisplayIfTrue);
    }
}
