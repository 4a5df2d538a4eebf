using Atto;
using UnityEngine;

public class ArcadeModeTimeout : MonoBehaviour {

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
