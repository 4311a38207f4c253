/*
 * Scene singleton that lets slots reach the main and selection panels.
 */
using UnityEngine;
using ZZDefinition;

public class CardBuildUpSceneManager : Singleton<CardBuildUpSceneManager> 
{
	public CardBuildUpMainPanel mainPanel;
	public EquipItemSelectPanel equipItemSelectPanel;
}
