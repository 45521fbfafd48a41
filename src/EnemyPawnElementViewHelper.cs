/*
 * Shows one element icon on an enemy by deactivating every direct child of this object and then
 * activating the child that matches the element.
 */
using UnityEngine;

public class EnemyPawnElementViewHelper : MonoBehaviour {
    [SerializeField]
    GameObject darkness;
    [SerializeField]
    GameObject light;
    [SerializeField]
    GameObject fire;
    [SerializeField]
    GameObject water;
    [SerializeField]
    GameObject plant;

    public void UpdateIcon(Elements element) {
        GameObject iconToUse;
        switch(element) {
            case Elements.Darkness:
                iconToUse = darkness;
                break;
            case Elements.Fire:
                iconToUse = fire;
                break;
            case Elements.Light:
                iconToUse = light;
                break;
            case Elements.Plant:
                iconToUse = plant;
                break;
            case Elements.Water:
                iconToUse = water;
                break;
            // Normal and any other value fall back to the water icon, with a log message.
            case Elements.Normal:
            default:
                Debug.Log("[DBManager: GetElementSpriteName] No such element! Defaulting to water...");
                iconToUse = water;
                break;
        }
        // HideAll works on direct children, not on the five fields, so each icon must be a child
        // of this object to be hidden.
        HideAll();
        iconToUse.SetActive(true);
    }

    public void HideAll() {
        foreach(Transform child in transform) {
            child.gameObject.SetActive(false);
        }
    }
}
