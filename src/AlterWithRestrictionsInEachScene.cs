using Atto;
using UnityEngine;

public class AlterWithRestrictionsInEachScene : AlterWithRestrictions {

    void Awake() {
        // Checks again on every scene change, until the object is destroyed.
        Core.Get<ISceneService>().onSceneChanged += OnSceneChanged;
    }

    void OnDestroy() {
        Core.Get<ISceneService>().onSceneChanged -= OnSceneChanged;
    }

    void OnSceneChanged(object obj, string scene) => Alter();
}
