/*
 * Hands its serialized TMP sprite asset to TwitchService on Awake.
 */
using Atto;
using TMPro;
using UnityEngine;

public class EmoteSpriteAssetCatcher : MonoBehaviour
{
    [SerializeField] private TMP_SpriteAsset emoteSpriteAssetBase;

    private void Awake()
    {
        Core.Get<TwitchService>().SpriteAsset = emoteSpriteAssetBase;
    }
}
