using System;
using UnityEngine;

/// <summary>
/// Asks the tornado of time to come to a point; it calls tornadoOnPointAction once it is there.
/// </summary>
public class E_ActivateTornado
{
    public Vector3 point;
    public Action tornadoOnPointAction;
}
