/*
 * Turns a press, drag and release on the NGUI fall-through target into a shot. OnPress records the
 * start point, and Update then follows the touch. Once the drag passes
 * minimumDistanceThresholdToShoot, Update shows the arrow and the attack animation, and it hides
 * them again if the drag returns inside the threshold. Release through OnPress sends Shoot along
 * the arrow's reverse up direction if a shot is armed. While fleetNavigatorTurnActive is 0 or
 * more, a shot prediction follows the aim.
 */
using UnityEngine;

public class InputEvents : MonoBehaviour 
{
    public static InputEvents Instance;

    public bool canMove = false;
    public bool isHandlingInput = false;
    public bool isShotWhenReleased = false;

    Vector3 originalInputPos = new Vector3(0f, 0f, 0f);
    Vector2 originalInputPos2d = new Vector2(0f, 0f);

    public GameObject currentPlayerMonster;
    public GameObject arrow;
    public SpriteRenderer arrowRenderer;

    public float minimumDistanceThresholdToShoot = 2f;

    public float distanceToArrowLengthRatio;
    public float maxDistanceForShotPower = 5f;
    public float maxArrowLength = 5f;

    public Vector2 pos;
    public bool isMouseDown = false;

    public ShotPrediction shotPrediction;

    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }

        // Registers with TurnManager, so TurnManager.Instance must already exist when this Awake
        // runs.
        TurnManager.Instance.inputEvents = this;
    }

    void Start()
    {
        // NGUI sends events that hit no UI widget to this object, which is how OnPress and OnClick
        // arrive here.
        UICamera.fallThrough = gameObject;
    }

    void Update()
    {
        if (isHandlingInput)
        {
            pos = Input.touches[0].position.GetVector2XYRelativeToScreen();

            // Points from the current touch back to the start, opposite the drag.
            Vector2 diff = originalInputPos2d - ((Vector3)pos).GetVector2XY();

            if (isShotWhenReleased)
            {
                if (diff.magnitude < minimumDistanceThresholdToShoot)
                {
                    isShotWhenReleased = false;
                    currentPlayerMonster.SendMessage("PlayIdleAnimation");
                    arrow.SetActive(false);

                    if (fleetNavigatorTurnActive >= 0)
                    {
                        shotPrediction.HidePrediction();
                    }
                }
                else
                {
                    if (fleetNavigatorTurnActive >= 0)
                    {
                        normalizedShotDir = new Vector3(diff.x, diff.y).normalized;
                        shotPrediction.UpdatePrediction(normalizedShotDir);
                    }
                }
            }
            else
            {
				if(Vector2.Distance(pos, originalInputPos2d) >= minimumDistanceThresholdToShoot)
				{	
					isShotWhenReleased = true;
                	currentPlayerMonster.SendMessage("PlayAttackAnimation");
                	arrow.SetActive(true);
	
               	 	if(fleetNavigatorTurnActive >= 0)
               	 	{
                    	normalizedShotDir = new Vector3(diff.x, diff.y).normalized;
                    	shotPrediction.ShowPrediction(normalizedShotDir, arrow.transform.position);
                	}
				}
            }

            // Atan only covers half the circle, so 180 is added when diff.y is positive. When
            // diff.y is 0 the block is skipped and the arrow keeps its last rotation and length.
            // With an unrotated parent, dragging straight up gives diff (0,-1) and an angle of 0,
            // so Shoot's -up is (0,-1) along diff.
            float deg = Mathf.Rad2Deg * Mathf.Atan(diff.x / diff.y);

            if (diff.y != 0f)
            {
                if (diff.y > 0f)
                {
                    deg += 180f;
                }

                arrow.transform.localEulerAngles = new Vector3(0f, 0f, -deg);
                // Drag length is capped at maxDistanceForShotPower, scaled, then capped at
                // maxArrowLength; with a ratio of 1.5, a drag of 4 gives 6, which is capped to 5.
                float arrowLength = Mathf.Min(Mathf.Min(diff.magnitude, maxDistanceForShotPower) * distanceToArrowLengthRatio, maxArrowLength);

                arrow.transform.localScale = new Vector3(1f, arrowLength, 1f);
            }
        }
        else
        {
            // After a win, tracks the first touch in world space and sets isMouseDown; it is
            // cleared only by a mouse button release.
            if (BattleManager.Instance.hasWin)
            {
                if (Input.touchCount > 0)
                {
                    pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    isMouseDown = true;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    isMouseDown = false;
                }
            }
        }
    }

    void OnClick() // NGUI UI ONCLICK TEST
    {
        Debug.Log("ONCLICK");
    }


    /// <summary>
    /// Decides between press and release by checking whether the mouse button went down this frame;
    /// the whole handler is ignored unless canMove is set.
    /// </summary>
    void OnPress()
    {
		if(!canMove) return;

        if (Input.GetMouseButtonDown(0))
        {
            isHandlingInput = true;
			originalInputPos2d = Input.mousePosition.GetVector2XYRelativeToScreen();
            arrow.transform.position = currentPlayerMonster.transform.position;

            // The arrow's colour marks penetrating shots; the arrow stays hidden until Update sees
            // a long enough drag.
            if(currentPlayerMonster.GetComponent<PlayerPawn>().IsPenetrate)
            {
                arrowRenderer.color = Color.blue;
            }
            else
            {
                arrowRenderer.color = Color.red;
            }

            arrow.SetActive(false);
        }
        else
        {
            isHandlingInput = false;
            if (isShotWhenReleased)
            {
                arrow.SetActive(false);

                isShotWhenReleased = false;
                // Clearing canMove blocks further shots until SetCanMove(true).
                canMove = false;

                if (fleetNavigatorTurnActive >= 0)
                {
                    shotPrediction.HidePrediction();
                }

                currentPlayerMonster.SendMessage("Shoot", -arrow.transform.up);
            }

            currentPlayerMonster.SendMessage("PlayIdleAnimation");
        }
    }

    #region FLEET NAVIGATOR FUNCTION
    /// <summary>
    /// -1 means the navigator is off. NavigatorOn(2) counts down to 1, 0 and then -1 over three
    /// event calls, and unsubscribes on the last.
    /// </summary>
    int fleetNavigatorTurnActive = -1;
    Vector3 normalizedShotDir;

    void ReduceNavigatorTurnActive()
    {
        fleetNavigatorTurnActive--;

        if (fleetNavigatorTurnActive < 0)
        {
            TurnManager.Instance.reduceAllyActiveSkillCountEvent -= ReduceNavigatorTurnActive;
        }
    }

    public void SetCurrentPlayerMonster(GameObject playerMonster)
    {
        currentPlayerMonster = playerMonster;
    }

    public void SetCanMove(bool stat)
    {
        canMove = stat;
    }

    public void NavigatorOn(int turnActive)
    {
        fleetNavigatorTurnActive = turnActive;
        // Removing before adding keeps a repeated NavigatorOn from subscribing twice; removing an
        // absent handler does nothing.
        TurnManager.Instance.reduceAllyActiveSkillCountEvent -= ReduceNavigatorTurnActive;
        TurnManager.Instance.reduceAllyActiveSkillCountEvent += ReduceNavigatorTurnActive;
    }
    #endregion
}
