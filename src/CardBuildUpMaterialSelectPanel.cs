/*
 * Material selection panel with no behaviour beyond its tween-animated base panel.
 */
using UnityEngine;

using ZZDefinition;

public class CardBuildUpMaterialSelectPanel : TweenAnimatorBasePanel
{
	void Start () {
		
	}
	
}
