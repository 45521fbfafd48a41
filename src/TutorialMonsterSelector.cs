/*
 * Subclass of UIMonsterSelector that adds no members of its own.
 */
using UnityEngine;

public class TutorialMonsterSelector : UIMonsterSelector
{
}
