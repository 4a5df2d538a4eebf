/*
 * Restores the camera after a travel. AwakeStep caches the camera targets and looks up the named
 * rooms. RunStep kills the tween sequence with the configured ID, re-adds the cached targets and
 * re-enables rooms and numeric boundaries, then adds the saved rooms back one frame later.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnableCameraBehavioursCinematicStep : CinematicStepBase
{
	/// <summary>
	/// Defaults to the same ID that the camera movement step gives its sequence.
	/// </summary>
	[SerializeField]
	string killSequenceID = "CameraTravelling";

	[SerializeField]
	private string[] roomsToActivateAfterEnable;

	CameraTarget[] targetsCache;
	ProCamera2D camera;
	ProCamera2DNumericBoundaries boundaries;
	ProCamera2DRooms rooms;
	List<Room> roomsSaved;

	public override void AwakeStep(CinematicManager manager)
	{
		CacheVariables();
	}

	public override bool IsDone()
	{
		return true;
	}

	public override void RunStep(CinematicManager manager)
	{
		EnableProCameraBehaviours(manager);
	}
    
    void EnableProCameraBehaviours(CinematicManager manager)
	{
		DOTween.Kill(killSequenceID);
		camera.CameraTargets.AddRange(targetsCache);
		rooms.enabled = true;
		boundaries.enabled = true;
		manager.StartCoroutine(ActivateRooms());
	}

	IEnumerator ActivateRooms()
	{
		// The rooms are added a frame after the components are re-enabled.
		yield return null;
		rooms.Rooms.AddRange(roomsSaved);
	}

	private void CacheVariables()
	{
		camera = ProCamera2D.Instance;
		targetsCache = new CameraTarget[camera.CameraTargets.Count];
		camera.CameraTargets.CopyTo(targetsCache);
		rooms = camera.GetComponent<ProCamera2DRooms>();
		boundaries = camera.GetComponent<ProCamera2DNumericBoundaries>();
		SaveRooms();
	}

	private void SaveRooms()
	{
		roomsSaved = new List<Room>();
		foreach(var roomName in roomsToActivateAfterEnable)
		{
			roomsSaved.Add(rooms.GetRoom(roomName));
		}
	}
}
