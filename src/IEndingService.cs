/*
 * Contract for ending a run: finalize it with the run time and a cinematic configuration, or load
 * an ending directly; transitions are on by default.
 */
using UnityEngine;

public interface IEndingService
{
    EndingCinematicConfiguration CinematicConfiguration { get; }

    void FinalizeRun(float runTime, EndingCinematicConfiguration configuration, bool useTransition = true);

    void LoadEnding(EndingCinematicConfiguration configuration, bool useTransition = true);
}
