/*
 * Plays the serialized run or idle clip names on the object's legacy Animation component.
 */
using UnityEngine;

public class MapAvatarAnimHandler : MonoBehaviour 
{
    [SerializeField]
    private string animRun;
    [SerializeField]
    private string animIdle;

    public void Idle()
    {
        animation.Play(animIdle);
    }

    public void Run()
    {
        animation.Play(animRun);
    }
}
