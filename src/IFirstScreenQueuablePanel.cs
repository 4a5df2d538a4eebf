/// <summary>
/// Panel contract with one parameterless Activate call.
/// </summary>
public interface IFirstScreenQueuablePanel
{
    void Activate();
}
