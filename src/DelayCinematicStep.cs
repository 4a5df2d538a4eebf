/// <summary>
/// Finishes once elapsedTime is strictly greater than delay.
/// </summary>
public class DelayCinematicStep : CinematicStepBase
{
	public float delay = 1;

	public override bool IsDone()
	{
		return elapsedTime > delay;
	}
}
