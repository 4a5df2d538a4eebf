/// <summary>
/// The hero's super-form sword poses, cast to PlatformerPro's AnimationState: the values are that
/// enum's values for the same poses.
/// </summary>
public enum LonkAnimationState
{
    superLonkSwordUp = 100,
    superLonkHoldUp = 101,
    superLonkHoldDown = 102
}
