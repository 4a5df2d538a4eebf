/*
 * Inspector test for narration events. The Test button works only in play mode and raises
 * E_Narrate with the text; E_NarrationFinished is logged.
 */
using UnityEngine;

public class NarrativeTest : MonoBehaviour
{
    public float startDelay = 2f;
    public float endDelay = 3f;
    [TextArea]
    public string text;

    void Start()
    {
        Atto.Core.Get<IEventService>().Suscribe<E_NarrationFinished>(gameObject, OnNarrationFinished);
    }

    [Sirenix.OdinInspector.Button]
    [Sirenix.OdinInspector.DisableInEditorMode]
    void Test()
    {
        Atto.Core.Get<IEventService>().Trigger(new E_Narrate() { text = text });
    }

    void OnNarrationFinished(E_NarrationFinished e)
    {
        Debug.Log("Narration finished");
    }
}
