/*
 * Moves the player's map avatar between area buttons, either placing it at once, running it there
 * with a position tween, or teleporting it with an effect at both ends. Every target is the area's
 * position plus a serialized offset. Running and teleporting switch the avatar's animation through
 * the anim handler. Outside the tutorial, both call MapNavigationHelper.LookAt on the destination.
 */
using UnityEngine;
using System.Collections;

public class MapAvatar : MonoBehaviour 
{
    [SerializeField]
    private MapAvatarAnimHandler mapAvatarAnimHandler;
    [SerializeField]
    private GameObject effectTeleport; 
    [SerializeField]
    private Vector3 offsetFromWayPoint;
    [SerializeField]
    private float travelDuration = 1f; 
    
    public void StartArea(AreaButton area)
    {
        transform.position = area.transform.position + offsetFromWayPoint;
    }

    public void TeleportTo (AreaButton area)
    {
        StartCoroutine(TeleportSequence(area.transform.position + offsetFromWayPoint));
    }
	
    public void RunTo (AreaButton area)
    {
        // Sets the sign of the x scale to face the target: positive when it lies to the right,
        // negative otherwise, keeping the scale's size.
        if (transform.position.x < area.transform.position.x)
        {
            Vector3 localScale = transform.localScale; 
            localScale.x *= (localScale.x < 0) ? -1 : 1;
            transform.localScale = localScale;
        }
        else
        {
            Vector3 localScale = transform.localScale;
            localScale.x *= (localScale.x > 0) ? -1 : 1;
            transform.localScale = localScale;
        }
        
        SoundManager.Instance.PlayForDuration(SFX.Walk, travelDuration);

        TweenPosition tween = TweenPosition.Begin(gameObject, travelDuration, area.transform.localPosition + area.transform.parent.transform.localPosition + offsetFromWayPoint);
        EventDelegate.Add(tween.onFinished, OnRunEnded);

        if(!MapManager.Instance.IsTutorial)
        {
            MapNavigationHelper.Instance.LookAt (area.transform.position, false);
        }
        mapAvatarAnimHandler.Run();
    }

    private void OnRunEnded()
    {
        // Destroys the finished tween, so a later RunTo does not reuse it with OnRunEnded already
        // attached.
        Destroy(UITweener.current);
        mapAvatarAnimHandler.Idle();
    }

    IEnumerator TeleportSequence(Vector3 endPosition)
    {
        Vector3 effectOffset = new Vector3 (.02f * transform.localScale.x , -.1f, 0);
        
        mapAvatarAnimHandler.Idle();
        Instantiate(effectTeleport, transform.position + effectOffset, Quaternion.identity);
        SoundManager.Instance.Play(SFX.Teleport);

        // Parks the avatar far away for the travel time so it is not seen between the two effects.
        transform.position = new Vector3(1000, 1000); 
        
        if(!MapManager.Instance.IsTutorial)
        {
            MapNavigationHelper.Instance.LookAt (endPosition, false);
        }

        yield return new WaitForSeconds(travelDuration);
        
        
        Instantiate(effectTeleport, endPosition + effectOffset, Quaternion.identity); 
        SoundManager.Instance.Play(SFX.Teleport);
        
        transform.position = endPosition;
    } 
    
}
