/*
 * An empty MonoBehaviour that adds no behaviour of its own to its GameObject.
 */
using UnityEngine;

public class UIMonsterIconInfo : MonoBehaviour {
}
