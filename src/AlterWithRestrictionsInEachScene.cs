using Atto;
using UnityEngine;

public class AlterWithRestrictionsInEachScene : AlterWithRestrictions {

    void Awake() {
        // Checks again on every scene change. The handler is never removed.
        Core.Get<ISceneService>().onSceneChanged += (obj, scene)=> Alter();
    }
}
