/*
 * Prepares the camera ending path when run and finishes at once.
 */
using System;

[Serializable]
public class EndCinematicStep : CinematicStepBase
{
	public CameraEndingPath cameraEndingPath;

	public override bool IsDone()
	{
		return true;
	}

	public override void RunStep(CinematicManager manager)
	{
		cameraEndingPath.Prepare();
	}
}
