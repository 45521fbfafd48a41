/*
 * Reskins the map for a quest or event. It looks up that quest or event's background element and
 * variant, waits for the matching texture bundle to load, and assigns sprites made from it to
 * every background and wall renderer listed in the inspector. Awake keeps only the first instance.
 * UpdateVisuals must run as a coroutine because it yields on the asset load.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Boomlagoon.JSON;

public class MapVisualManager : MonoBehaviour {

    private static MapVisualManager _instance;
    public static MapVisualManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// A second instance destroys only this component, not its GameObject, and _instance keeps
    /// pointing at the first one.
    /// </summary>
    void Awake()
    {
        if(_instance != null)
        {
            Destroy(this);
            return;
        }
        _instance = this;
    }

    [SerializeField]
    private List<SpriteRenderer> backgrounds = new List<SpriteRenderer>();

    [SerializeField]
    private List<SpriteRenderer> horizontalWalls = new List<SpriteRenderer>();

    [SerializeField]
    private List<SpriteRenderer> verticalWalls = new List<SpriteRenderer>();

    /// <summary>
    /// Reads quest data when isEvent is false and event data otherwise; if the lookup returns null,
    /// reading background_element throws.
    /// </summary>
    public IEnumerator UpdateVisuals(int areaId, int questId, bool isEvent)
    {
        JSONObject questData = null;

        if (!isEvent)
        {
            questData = DBManager.Instance.GetQuestData(areaId, questId);
        }
        else if (isEvent)
        {
            questData = DBManager.Instance.GetEventData(areaId, questId);
        }

        string element = questData["background_element"].Str;
        // The JSON number is cast to int, so any fractional part is dropped.
        int variant = (int)questData["background_variant"].Number;

        BGTextureBundle bundle = new BGTextureBundle();
        // Waits for the asset coroutine to fill bundle in place; the textures are read only after
        // it finishes.
        yield return StartCoroutine(AssetBundleManager.Instance.GetBGTextureBundle(element, variant, bundle));

        int i = 0;

        // Each texture becomes one sprite covering the whole texture, with a centred pivot and 100
        // pixels per world unit, and that single sprite is shared by every renderer in the
        // matching list.
        Sprite sprite = Sprite.Create(bundle.background,
                                            new Rect(0, 0, bundle.background.width, bundle.background.height),
                                            new Vector2(0.5f, 0.5f),
                                            100f);

        for (i = 0; i < backgrounds.Count; i++)
        {
            backgrounds[i].sprite = sprite;
        }

        sprite = Sprite.Create(bundle.wall_vert, 
                                new Rect(0, 0, bundle.wall_vert.width, bundle.wall_vert.height),
                                new Vector2(0.5f, 0.5f),
                                100f);

        for(i = 0; i < verticalWalls.Count; i++)
        {
            verticalWalls[i].sprite = sprite;
        }

        sprite = Sprite.Create(bundle.wall_hor,
                                new Rect(0f, 0f, bundle.wall_hor.width, bundle.wall_hor.height),
                                new Vector2(0.5f, 0.5f),
                                100f);

        for(i = 0; i < horizontalWalls.Count; i++)
        {
            horizontalWalls[i].sprite = sprite;
        }
    }

}
