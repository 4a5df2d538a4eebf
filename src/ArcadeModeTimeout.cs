using Atto;
using UnityEngine;

public class ArcadeModeTimeout : MonoBehaviour {

    UITimer timer;

    /// <summary>
    /// The kiosk's idle timer: it times out after the UITimer's timeout without input, and any
    /// input starts it over.
    /// </summary>
    void Start()
    {
        timer = GetComponent<UITimer>();
        timer.onTimeout += TriggerTimeout;
        timer.StartTimer();
    }

    void Update()
    {
        if (Input.anyKeyDown)
            timer.StartTimer();
    }

    /// <summary>
    /// Returns to the title screen unless the current scene name contains Title.
    /// </summary>
    private void TriggerTimeout()
    {
        if (!Core.Get<ISceneService>().CurrentScene.Contains("Title"))
        {
            Core.Get<ISceneService>().GoToTitle();
        }
    }

}
