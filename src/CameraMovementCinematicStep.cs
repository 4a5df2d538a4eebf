/*
 * Runs a scripted camera travel as a DOTween sequence through serialized waypoints, optionally
 * returning to the starting framing. While it plays, the listed rooms and all camera targets are
 * removed, and the rooms and numeric boundaries components are disabled. They are put back by a
 * callback at the end of the sequence or, when the cinematic is skipped, in EndStep. The sequence
 * carries an ID so other steps can kill it by name.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraMovementCinematicStep : CinematicStepBase
{
	[SerializeField]
	private string sequenceID = "CameraTravelling";

	[SerializeField]
	private float timeToFinishStep;

	[SerializeField]
	private bool enableProCameraBehavioursOnEnd = true;

	[SerializeField]
	private string[] roomsToRemove;

	[SerializeField]
	private CameraMovementWaypoint[] wayPoints;

	[SerializeField]
	private bool loop = true;
	[SerializeField]
	[ShowIf("loop", true)]
	private float toOrigPositionTime = 11;

	[SerializeField]
	[ShowIf("loop", true)]
	private Ease cameraEase = Ease.OutSine;

	Sequence sequence;

	CameraTarget[] targetsCache;
	ProCamera2D camera;
	ProCamera2DNumericBoundaries boundaries;
	ProCamera2DRooms rooms;
	bool initialized;
	List<Room> roomsSaved;

	public override bool IsDone()
	{
		// Finishes on whichever comes first: the optional time limit or the sequence stopping.
		return IsTimeToFinishPassed() || IsSequenceEnded();
	}

	private bool IsSequenceEnded()
	{
		// initialized keeps this from reading the sequence before the coroutine has built it.
		return initialized && (!sequence.IsActive() || !sequence.IsPlaying());
	}

	private bool IsTimeToFinishPassed()
	{
		// A limit of zero or less disables the check; with 5, the step ends once elapsedTime
		// exceeds 5.
		return timeToFinishStep > 0 && timeToFinishStep < elapsedTime;
	}

	public override void RunStep(CinematicManager manager)
	{
		manager.StartCoroutine(RunStepCoroutine());
	}

	IEnumerator RunStepCoroutine()
	{
		CacheVariables();
		rooms.RefreshRoom(false);

		// Two frames pass after the room refresh before anything is removed or tweened.
		yield return null;
		yield return null;

		initialized = true;
		DisableProCameraBehaviours();

		sequence = DOTween.Sequence().SetId(sequenceID);

		foreach(var waypoint in wayPoints)
		{
			TweenCamera(waypoint);
		}

		if(loop)
		{
			// The game camera's position and size are read now, before any tween has run, so the
			// last leg returns to the framing it had at the start.
			TweenCamera(new CameraMovementWaypoint()
			{
				transform = camera.GameCamera.transform,
				size = camera.GameCamera.orthographicSize,
				time = toOrigPositionTime,
				ease = cameraEase
			});
		}

		// Restoring happens at the end of the sequence; a sequence killed on skip is restored in
		// EndStep instead.
		if(enableProCameraBehavioursOnEnd)
			sequence.AppendCallback(EnableProCameraBehaviours);
	}

	void TweenCamera(CameraMovementWaypoint wayPoint)
	{
		// Append puts each waypoint after the previous one, and Join runs the zoom alongside the
		// move; waypoints of 2 and 3 seconds give a 5-second travel before any return leg.
		sequence.Append(camera.transform.DOMove(wayPoint.transform.position, wayPoint.time).SetEase(wayPoint.ease))
				.Join(camera.GameCamera.DOOrthoSize(wayPoint.size, wayPoint.time).SetEase(wayPoint.ease));
	}

	public override void EndStep(CinematicManager manager)
	{
		if(manager.Skipped)
		{
			// A killed sequence never reaches its restoring callback, so one still running is
			// restored here.
			if(enableProCameraBehavioursOnEnd && sequence.IsActive())
				EnableProCameraBehaviours();
			sequence.Kill();
		}
	}

	private void CacheVariables()
	{
		camera = ProCamera2D.Instance;
		rooms = camera.GetComponent<ProCamera2DRooms>();
		boundaries = camera.GetComponent<ProCamera2DNumericBoundaries>();
	}

	public override void DrawGizmo(Vector3 position)
	{
		Gizmos.DrawIcon(position, "ProCamera2D/gizmo_icon_exclusive_free.png");
	}

	void EnableProCameraBehaviours()
	{
		rooms.Rooms.AddRange(roomsSaved);
		camera.CameraTargets.AddRange(targetsCache);
		rooms.enabled = true;
		boundaries.enabled = true;
	}

	void DisableProCameraBehaviours()
	{
		// Rooms are looked up by name while still registered and only then removed, so
		// EnableProCameraBehaviours can add the same Room objects back.
		SaveRooms();
		RemoveProCameraRooms();

		// Targets are copied before being cleared so they can be restored later.
		targetsCache = new CameraTarget[camera.CameraTargets.Count];
		camera.CameraTargets.CopyTo(targetsCache);
		camera.RemoveAllCameraTargets();

		rooms.enabled = false;
		boundaries.enabled = false;
	}

	private void RemoveProCameraRooms()
	{
		foreach(var room in roomsSaved)
		{
			rooms.RemoveRoom(room.ID);
		}
	}

	private void SaveRooms()
	{
		roomsSaved = new List<Room>();
		foreach(var roomName in roomsToRemove)
		{
			roomsSaved.Add(rooms.GetRoom(roomName));
		}
	}
}

public class CameraMovementWaypoint
{
	public Transform transform;
	public float size;
	public float time;
	public Ease ease = Ease.OutQuad;
}
