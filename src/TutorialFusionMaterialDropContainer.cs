/*
 * Material drop slot whose OnClick and OnPress handlers are overridden to do nothing.
 */
using UnityEngine;

public class TutorialFusionMaterialDropContainer : FusionMaterialDropContainer
{
	public override void OnClick() {}

	public override void OnPress(bool isDown) {}
}
