/*
 * Drags the map's navigation handle and keeps it within the map. Awake stores the first instance
 * as a singleton and computes limitX and limitY, which are half of how far the map extends beyond
 * the screen in UI units. Positions are then held within plus or minus those limits around
 * mapInitialOffset.
 */
using UnityEngine;

public class MapInputHelper : MonoBehaviour 
{
    public static MapInputHelper Instance { get; private set; }

    [SerializeField]
    private GameObject navigationHandle; 
    [SerializeField]
    private UICamera cam;
    [SerializeField]
    private float mapWidth, mapHeight;
    [SerializeField]
    private Vector3 mapInitialOffset;

    [SerializeField]
    private float dragSpeed = 3f;
    
    private float limitX;
    private float limitY;
    
    #region Unity Event
    private void Awake()
    {
        if (Instance != null)
        {
            return;
        }
        
        Instance = this;

        float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(cam.gameObject);
        // Example: a 2000-wide map on a 1280-pixel screen with adjustment 1 gives limitX 360, so x
        // stays between the offset minus 360 and the offset plus 360.
        limitX = (mapWidth - Screen.width * pixelSizeAdjustment) * .5f;
        limitY = (mapHeight - Screen.height * pixelSizeAdjustment) * .5f;
    }
   
    #endregion

    public float LimitX { get { return limitX; } }
    public float LimitY { get { return limitY; } }

    /// <summary>
    /// The bound is chosen by the side of the offset the raw value lies on.
    /// </summary>
    public void CapX(ref float rawX)
    {
        if(rawX < mapInitialOffset.x)
        {
            rawX = Mathf.Max(-limitX + mapInitialOffset.x, rawX);
        }
        else
        { 
            rawX = Mathf.Min(limitX + mapInitialOffset.x, rawX);
        }
    }

    public void CapY(ref float rawY)
    { 
        if(rawY < mapInitialOffset.y)
        {
            rawY = Mathf.Max(-limitY + mapInitialOffset.y, rawY);
        }
        else
        { 
            rawY = Mathf.Min(limitY + mapInitialOffset.y, rawY);
        }
    }

    public void OnDrag(Vector2 delta)
    {          
        Vector3 position = navigationHandle.transform.localPosition;
        
        // A drag moves the handle opposite to the finger by dragSpeed times the delta, and only
        // the bound on the side it moves toward is checked. Example: delta.x 10 at speed 3 shifts
        // x by -30, clamped at -limitX plus the offset.
        if(delta.x > 0)
        {
            position.x = Mathf.Max(-limitX + mapInitialOffset.x, position.x + delta.x * -1 * dragSpeed);
        }
        else
        {
            position.x = Mathf.Min(limitX + mapInitialOffset.x, position.x + delta.x * -1 * dragSpeed);
        }
        
        if(delta.y > 0)
        {
            position.y = Mathf.Max(-limitY + mapInitialOffset.y, position.y + delta.y * -1 * dragSpeed);
        }
        else
        {
            position.y = Mathf.Min(limitY + mapInitialOffset.y, position.y + delta.y * -1 * dragSpeed);
        }
        
        navigationHandle.transform.localPosition = position;
    }

}
