/// <summary>
/// The outcome of uploading a mod to the workshop.
/// </summary>
public class UploadModResult
{
    public CharacterModItem Item { get; }
    public bool Success { get; }

    public UploadModResult(CharacterModItem item, bool success)
    {
        Item = item;
        Success = success;
    }
}
