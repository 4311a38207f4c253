/*
 * Numbers every scene from 0 to 23 without gaps, one value per scene.
 */
namespace Define {
	/// <summary>
	/// シーン番号
	/// </summary>
	public enum SceneIndex {
		/// <summary>
		/// CORE_SCENE is 0, the enum's default, so an unassigned SceneIndex field reads as
		/// CORE_SCENE.
		/// </summary>
		CORE_SCENE = 0,
		ENTRANCE_SCENE = 1,
		MAIN_LOBBY_SCENE = 2,
		QUEST_MAIN_SCENE = 3,
		INGAME_SCENE = 4,
		DECK_SELECT_SCENE = 5,
		DECK_EDIT_SCENE = 6,
		CARD_BUILDUP_SCENE = 7,
		EQUIP_ITEM_LIST_SCENE = 8,
		CARD_EQUIP_SCENE = 9,
		EQUIP_ITEM_COMBINE_SCENE = 10,
		CARD_EVOLUTION_SCENE = 11,
		DATA_LOADING_SCENE = 12,
		BATTLE_LOADING_SCENE = 13,
		BATTLE_RESULT_SCENE = 14,
		GACHA_SHOP_SCENE = 15,
		MATERIAL_ITEM_LIST_SCENE = 16,
		CARD_EVOLUTION_RESULT_SCENE = 17,
		ETC_SCENE = 18,
		SHOP_SCENE = 19,
		MULTI_QUEST_SCENE = 20,
		GACHA_RESULT = 21,
		BATTLE_END_LOADING_SCENE = 22,
		OPENING_SCENE = 23,
	}
}
