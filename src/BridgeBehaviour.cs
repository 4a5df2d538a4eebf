/*
 * Wraps a trap door as a bridge: deploying it turns child hook surfaces off until the deploy
 * finishes, and picking up the shotgun restores the trap door.
 */
using UnityEngine;

[RequireComponent(typeof(TrapDoor))]
public class BridgeBehaviour : MonoBehaviour
{
    private TrapDoor trapDoor;
    

    private void Awake()
    {
        trapDoor = GetComponent<TrapDoor>();
        Atto.Core.Get<IEventService>().Suscribe<E_ShotgunPicked>(gameObject, OnShotgunPicked);
    }


    void OnShotgunPicked(E_ShotgunPicked e)
    {
        trapDoor.Restore();
    }
        
    private void Start()
    {
        // Set in Start, after Awake has fetched trapDoor.
        trapDoor.OnBeforeDeploy = () => SetHookSurface(false);
        trapDoor.OnAfterDeploy = () => SetHookSurface(true);
    }

    public void DeployBridge()
    {
        trapDoor.Deploy();
    }
    
    private void SetHookSurface(bool active)
    {
        foreach (var hookSurface in GetComponentsInChildren<HookSurface>())
        {
            hookSurface.Active = active;
        }
    }
}
