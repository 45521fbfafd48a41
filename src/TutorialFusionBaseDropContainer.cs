/*
 * Overrides Clear with an empty body, so calling Clear on this container does nothing.
 */
using UnityEngine;

public class TutorialFusionBaseDropContainer : FusionBaseDropContainer 
{
    public override void Clear()
    { 

    }
}
