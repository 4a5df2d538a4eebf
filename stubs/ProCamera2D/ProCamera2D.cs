// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera core holding its targets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        static ProCamera2D instance;
        Camera gameCamera;

        /// <summary>Set by the first camera that wakes up holding this component.</summary>
        public static ProCamera2D Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<ProCamera2D>();
                return instance;
            }
        }

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public Camera GameCamera
        {
            get
            {
                if (gameCamera == null) gameCamera = GetComponent<Camera>();
                return gameCamera;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null) instance = this;
        }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1, float targetInfluenceV = 1, float duration = 0, Vector2 targetOffset = default(Vector2))
        {
            // Influence, duration and offset are dropped, and nothing here moves the camera.
            // ProCamera2D weights, offsets and eases in each target and follows them.
            var target = new CameraTarget { TargetTransform = targetTransform };
            CameraTargets.Add(target);
            return target;
        }

        /// <summary>
        /// duration is ignored and the target is removed at once. ProCamera2D can fade its
        /// influence out over that time.
        /// </summary>
        public void RemoveCameraTarget(Transform targetTransform, float duration = 0) =>
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);

        public void RemoveAllCameraTargets(float duration = 0) => CameraTargets.Clear();
    }

    [Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
    }

    public enum EaseType { EaseInOut, Linear = 3 }

    [Serializable]
    public class Room
    {
        public string ID;
        public float TransitionDuration = 1;
        public EaseType TransitionEaseType;
    }

    [Serializable]
    public class RoomEvent : UnityEngine.Events.UnityEvent<int, int> { }

    /// <summary>The camera's rooms; entering one raises OnStartedTransition(new index, previous index).</summary>
    public class ProCamera2DRooms : MonoBehaviour
    {
        public List<Room> Rooms = new List<Room>();
        public bool AutomaticRoomActivation = true;
        public RoomEvent OnStartedTransition = new RoomEvent();
        int current = -1;

        public Room GetRoom(string roomID) => Rooms.Find(r => r.ID == roomID);

        public void EnterRoom(string roomID, bool useTransition = true)
        {
            int to = Rooms.FindIndex(r => r.ID == roomID);
            if (to < 0 || to == current) return;
            int from = current;
            current = to;
            OnStartedTransition.Invoke(to, from);
        }

        /// <summary>
        /// Refreshing does nothing here.
        /// </summary>
        public void RefreshRoom(bool withTransition = true) { }

        public void RemoveRoom(string roomName) => Rooms.RemoveAll(r => r.ID == roomName);
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour { }
}
