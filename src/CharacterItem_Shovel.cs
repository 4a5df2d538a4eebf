/*
 * Shovel item that, on use, tweens its held object to local Y 0.125, snaps it back, then removes
 * the tile at the cell passed in as data.
 */
using UnityEngine;
using DG.Tweening;

public class CharacterItem_Shovel : CharacterItem{
    /// <summary>
    /// Ignores new uses while a dig sequence runs; only the sequence's last callback clears it.
    /// </summary>
    bool digging;
    protected override void OnUse(object data)
    {
        if (!digging)
        {
            digging = true;

            Vector3 startPos = activeGameObject.transform.localPosition;
            Sequence seq = DOTween.Sequence ();


            seq.Append(activeGameObject.transform.DOLocalMoveY  (0.125f, actionDuration, false).SetLoops(1, LoopType.Restart).SetEase(Ease.InOutSine));
            seq.AppendCallback(() => {activeGameObject.transform.localPosition = startPos;});
            // Data must be a boxed Vector3Int, or the cast in DigGround throws.
            seq.AppendCallback(() => {DigGround(data);});
            seq.AppendCallback(() => {digging = false;});
        }
    }

    void DigGround(object data)
    {
        TilemapManager.instance.RemoveTile((Vector3Int)data);
    }
}
