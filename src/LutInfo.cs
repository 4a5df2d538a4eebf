using System;
using UnityEngine;

/// <summary>
/// A palette's colour grading. The default one (new LutInfo()) leaves the colours as they are.
/// </summary>
[Serializable]
public class LutInfo
{
    public Texture LutTexture;
}
