/*
 * Plays the princess leaping across a gap the first time something enters the area. The carried
 * princess sprite is hidden and a separate jumping object is placed at its position, facing the
 * direction of travel. That object tweens along one of two world-space point paths. On completion
 * its landed child appears and the chat bubble shown on that child is closed.
 */
using Atto;
using DG.Tweening;
using PlatformerPro;
using UnityEngine;
using I2.Loc;

public class PrincessJumpArea : TriggerArea
{
    [SerializeField]
    private LocalizedString princessMessaje;
    [SerializeField]
    private GameObject princessJumping;
    [SerializeField]
    private float velocity;

    [SerializeField]
    private Vector3[] rightPoints = new Vector3[]
    {
        new Vector3(373.11f, 8.311598f, 0),
        new Vector3(374.6f, 7.404415f, 0)
    };

    [SerializeField]
    private Vector3[] leftPoints = new Vector3[]
    {
        new Vector3(367.7178f, 8.311598f, 0),
        new Vector3(365.956f, 7.404415f, 0)
    };

    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        // The jumping object stays active after the leap, with only its sprite hidden, so this
        // guard lets the leap run once.
        if (!princessJumping.activeSelf)
        {
            // Example: a collider at x 368 entering an area centred at x 370 gives true, which
            // flips the sprite with scale x -1 and follows leftPoints.
            var isRight = collider.transform.position.x < transform.position.x;
            var princess = Hero.instance.GetItem(ItemTypes.Princess);
            var princessLanded = princessJumping.transform.GetChild(0).gameObject;
            LinearCalulatedTimeReadingChatData chatData = new LinearCalulatedTimeReadingChatData(princessLanded, princessMessaje, 1, 0.15f);

            princess.GetComponent<SpriteRenderer>().enabled = false;
            princessJumping.transform.localScale = new Vector3(isRight ? -1 : 1, 1, 1);
            princessJumping.SetActive(true);
            princessJumping.transform.position = princess.transform.position;

            ChatManager.DisplayMessage(chatData);
            // SetSpeedBased makes velocity a speed in units per second, so the tween's duration
            // depends on the path length.
            princessJumping.transform.DOPath(isRight ? leftPoints : rightPoints, velocity, PathType.Linear, PathMode.Full3D, 10)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    // Hides the sprite instead of deactivating the object, which keeps the
                    // one-time guard above closed.
                    princessJumping.GetComponent<SpriteRenderer>().enabled = false;
                    princessLanded.SetActive(true);
                    ChatManager.HideMessage(chatData);
                });
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.color = Color.blue;
        // Points are drawn as given, which matches DOPath treating them as world positions.
        for (int i = 0; i < rightPoints.Length; i++)
        {
            Gizmos.DrawWireSphere(rightPoints[i], 0.1f);
        }

        for (int i = 0; i < leftPoints.Length; i++)
        {
            Gizmos.DrawWireSphere(leftPoints[i], 0.1f);
        }
    }
}
