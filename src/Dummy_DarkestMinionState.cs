/// <summary>
/// Placeholder state whose hooks all do nothing, so registering it adds an idle state.
/// </summary>
public class Dummy_DarkestMinionState : DarkestMinionStateBase
{
    protected override void Init()
    {
        
    }

    protected override void OnDrawGizmo(UnityEngine.Transform transform)
    {
        
    }

    protected override void OnStart()
    {
      
    }

    protected override void OnStop()
    {
        
    }

    protected override void OnUpdate()
    {
        
    }
}
