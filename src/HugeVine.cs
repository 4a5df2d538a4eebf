/*
 * A breakable vine. Break runs once and builds a DOTween sequence that rotates each segment in
 * turn to its break angle. It turns off the one-way platforms at once and turns on
 * platformsToActivate after the first segment falls. Two Inspector buttons let designers flip the
 * segments between rest and broken poses and capture the current angles.
 */
using DG.Tweening;
using UnityEngine;

public class HugeVine : MonoBehaviour, IBreakable
{
    [System.Serializable]
    public class VineSegment
    {
        public Transform transform;
        public float breakAngle = -26;
        public float breakTime = 5;
    }

    public VineSegment[] vineSegments = new VineSegment[] { new HugeVine.VineSegment() };
    public GameObject platformsToActivate;
    public GameObject oneWayPlatformsToDeactivate;

    bool isBroken = false;

    Sequence sequence;

    public void Start()
    {
        platformsToActivate.SetActive(false);
        oneWayPlatformsToDeactivate.SetActive(true);
    }

    public void Break()
    {
        if (isBroken) return;

        isBroken = true;

        // Three segments give 0 with InQuad, 1 with Linear and 2 with OutBounce. One segment gives
        // lastIndex 0, so segment 0 is appended twice.
        var lastIndex = vineSegments.Length - 1;
        sequence = DOTween.Sequence();

        oneWayPlatformsToDeactivate.SetActive(false);

        AddSequenceStep(0, Ease.InQuad);
        // Runs when the first segment finishes, not when the whole vine is down.
        sequence.AppendCallback(() =>
        {
            platformsToActivate.SetActive(true);
        });
        for (var i = 1; i < lastIndex; i++)
        {
            AddSequenceStep(i, Ease.Linear, true);
        }
        AddSequenceStep(lastIndex, Ease.OutBounce, true);
    }

    void AddSequenceStep(int index, Ease ease, bool activateCollider = false)
    {
        // The collider is enabled when the step is built, before that segment starts rotating.
        if(activateCollider) vineSegments[index].transform.GetComponent<Collider2D>().enabled = true;
        sequence.Append(vineSegments[index].transform.DORotate(Vector3.forward * vineSegments[index].breakAngle, vineSegments[index].breakTime).SetEase(ease));
    }

    [Sirenix.OdinInspector.Button]
    void ToggleVine()
    {
        // Only the first segment's exact zero angle decides which way the toggle goes.
        if (vineSegments[0].transform.eulerAngles.z == 0)
        {
            foreach (var vineSegment in vineSegments)
            {
                vineSegment.transform.eulerAngles = Vector3.forward * vineSegment.breakAngle;
            }
        }
        else
        {
            for (var i = 0; i < vineSegments.Length; i++)
            {
                vineSegments[i].transform.eulerAngles = Vector3.zero;
            }
        }
    }

    [Sirenix.OdinInspector.Button]
    void GetRotations()
    {
        for (var i = 0; i < vineSegments.Length; i++)
        {
            // eulerAngles.z reads from 0 to 360, so a segment rotated to -26 is stored as 334.
            vineSegments[i].breakAngle = vineSegments[i].transform.eulerAngles.z;
        }
    }
}
