/*
 * Places markers on a minimap image for the hero, the gems, a jail and an ending position. It
 * converts world positions through MinimapManager.WorldToMapPosition into anchored positions
 * scaled to the map's rect. Refresh redraws the hero, gems, jail and ending markers but does
 * nothing while the object is inactive; the pause menu calls it when the game pauses. The ending
 * marker can also change through an E_NewEndingMark event or the static HintList.currentMarker
 * read at Start, and it is redrawn at once only if the minimap is active. Jail state comes from
 * the static Data, so other code can set it without a reference to this component.
 */
using Atto;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the elements visible in the minimap
/// </summary>
public class MinimapController : MonoBehaviour
{
    MinimapController instance;

    /// <summary>
    /// Shared jail state read by PutJail, where jailPosition is a world position and jailVisible
    /// chooses between placing and parking the jail mark.
    /// </summary>
    [System.Serializable]
    public class MinimapData
    {
        public Vector3 jailPosition;
        public bool jailVisible;
    }

    /// <summary>
    /// Internal data used withing the minimap class
    /// </summary>
    public static MinimapData Data { get; } = new MinimapData();

    [SerializeField] RawImage map;
    [SerializeField] RectTransform endingMark;
    [SerializeField] RectTransform jailMark;
    [SerializeField] RectTransform heroMark;

    RectTransform textureTransform;
    Image heroImage;

    bool initialized = false;

    EndingPositionMarker currentMarker;

    /// <summary>
    /// Paired by index with the gem markers found in Awake, so it needs at least as many entries as
    /// GemMarker objects found there.
    /// </summary>
    public RectTransform[] gemMarkerPivots;
    GemMarker[] gemMarkerComponents;

    void Awake()
    {
        textureTransform = (RectTransform) map.transform;
        heroImage = heroMark.GetComponentInChildren<Image>();
        Core.Get<IEventService>().Suscribe<E_NewEndingMark>(gameObject, OnNewEndingMark);
        // Collected once, so gem markers created later are not shown on the map.
        gemMarkerComponents = FindObjectsOfType<GemMarker>();
    }

    void Start()
    {
        ChangeEndingMark(HintList.currentMarker);
    }

    public void Refresh()
    {
        if (gameObject.activeSelf)
        {
            RefreshEndingMark();
            PutHero(Hero.instance);
            PutGems();
            PutJail();
        }
    }

    void PutJail()
    {
        if (Data.jailVisible)
        {
            PlaceMarker(jailMark, Data.jailPosition);
            return;
        }

        // A hidden jail is not deactivated; its mark is moved to anchored position zero instead.
        jailMark.anchoredPosition = new Vector2(0, 0);
    }

    void OnNewEndingMark(E_NewEndingMark e)
    {
        ChangeEndingMark(e.marker);
    }

    void ChangeEndingMark(EndingPositionMarker marker)
    {
        currentMarker = marker;
        if (gameObject.activeSelf)
            RefreshEndingMark();
    }

    void PutHero(Hero hero)
    {
        Transform heroTransform = hero.transform;
        heroImage.sprite = hero.spriteRenderer.sprite;
        // Copies the hero's horizontal scale, so a flipped hero (negative x) also shows flipped on
        // the map.
        this.heroMark.localScale = new Vector3(heroTransform.localScale.x, 1, 1);
        PlaceMarker(heroMark, heroTransform.position);
    }

    void PutGems()
    {
        for(int i = 0; i < gemMarkerComponents.Length; i++)
        {
            GemMarker gemMarkerComponent = gemMarkerComponents[i];
            RectTransform pivot = gemMarkerPivots[i];

            // A gem with no pivot is turned off in the world, while a gem whose object is inactive
            // keeps its placed pivot but hides it.
            if(pivot != null)
            {
                if (gemMarkerComponent != null)
                {
                    Image image = pivot.GetComponentInChildren<Image>();
                    if (image != null)
                    {
                        image.sprite = gemMarkerComponent.GetComponent<SpriteRenderer>().sprite;
                        pivot.localScale = new Vector3(1, 1, 1);
                        PlaceGemMarker(pivot, gemMarkerComponent.transform.position);
                        // Pivots are never reactivated here, so a pivot hidden once stays hidden
                        // on later refreshes.
                        if (!gemMarkerComponent.gameObject.activeInHierarchy)
                            pivot.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (gemMarkerComponent != null)
                    gemMarkerComponent.gameObject.SetActive(false);
            }
        }
    }

    void RefreshEndingMark()
    {
        // No marker, or a marker with an undefined position, hides the ending mark and resets it
        // to zero.
        if (currentMarker == null || currentMarker.undefindedPosition)
        {
            endingMark.gameObject.SetActive(false);
            endingMark.anchoredPosition = Vector2.zero;
            return;
        }
        endingMark.gameObject.SetActive(true);
        PlaceMarker(endingMark, currentMarker.transform.position);
    }

    void PlaceMarker(RectTransform marker, Vector3 worldPosition)
    {
        marker.anchoredPosition = GetMapPosition(worldPosition);
    }

    void PlaceGemMarker(RectTransform marker, Vector3 worldPosition)
    {
        marker.anchoredPosition = GetGemMapPosition(worldPosition);
    }

    /// <summary>
    /// Divides the map position by the texture size to get a 0..1 fraction, clamps it away from the
    /// edges and scales it to the rect. With texture width 200 and rect width 400, map x 50 gives
    /// 0.25 and then 100, while map x -10 clamps to 0.01 and gives 4. The y fraction clamps to
    /// 0.03..0.97.
    /// </summary>
    Vector2 GetMapPosition(Vector3 worldPosition)
    {
        Rect rect = textureTransform.rect;
        
        Vector2 minimapPosition = MinimapManager.WorldToMapPosition(worldPosition);
        return new Vector2(
            Mathf.Clamp((minimapPosition.x / map.texture.width), 0.01f, 0.99f) * rect.width,
            Mathf.Clamp((minimapPosition.y / map.texture.height), 0.03f, 0.97f) * rect.height
        );
    }

    /// <summary>
    /// Works like GetMapPosition but with wider clamps: x may reach 1.15 of the rect width (460 on
    /// a 400 rect), and y spans the full 0..1.
    /// </summary>
    Vector2 GetGemMapPosition(Vector3 worldPosition)
    {
        Rect rect = textureTransform.rect;

        Vector2 minimapPosition = MinimapManager.WorldToMapPosition(worldPosition);
        return new Vector2(
            Mathf.Clamp((minimapPosition.x / map.texture.width), 0.00f, 1.25f-0.10f) * rect.width,
            Mathf.Clamp((minimapPosition.y / map.texture.height), 0.00f, 1.00f-0.00f) * rect.height
        );
    }
}
