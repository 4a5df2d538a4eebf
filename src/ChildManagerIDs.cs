/// <summary>
/// The parents an EventDirectedChildManager stands for.
/// </summary>
public enum ChildManagerIDs
{
    UICanvas
}
