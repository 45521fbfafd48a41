/*
 * Shows one of two icon objects to mark a locked or unlocked state, activating one and hiding the
 * other.
 */
using UnityEngine;

public class MiniLockIconHelper : MonoBehaviour
{
    [SerializeField]
    private GameObject iconLock;
    [SerializeField]
    private GameObject iconUnlock;

	public void Lock()
    {
        // Unassigned icons are skipped, so a prefab may set only one of the two.
        if (iconLock) 
        {
            iconLock.SetActive(true);            
        }

        if (iconUnlock)
        {
            iconUnlock.SetActive(false);            
        }
    }

    public void Unlock()
    {
        if (iconLock)
        {
            iconLock.SetActive(false);
        }

        if (iconUnlock)
        {
            iconUnlock.SetActive(true);
        }
    }
}
