using System;

/// <summary>
/// One layer picked in the inspector.
/// </summary>
[Serializable]
public class SingleUnityLayer
{
    [UnityEngine.SerializeField]
    private int layerIndex;

    public int LayerIndex => layerIndex;
}
