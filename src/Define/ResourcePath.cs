/*
 * Path fragments for loading resources. The first group holds folder paths and the asset bundle
 * root, ASSETBUNDLE_PATH. The RES_ entries are appended after that root, as IconSetting does.
 * Entries ending in a name prefix such as "cutin_" or "battle_" take the asset name directly after
 * them.
 */
namespace Define
{
	public class ResourcePath
	{
		/// <summary>
		/// Matches the folder of the "Texture/ui_card_frame" path that InitTeamDeckItemCard passes
		/// to Resources.Load.
		/// </summary>
		public  const string TEXTURE_PATH 			= "Texture/";
		public 	const string SPRITE_STAGE_PATH 		= "Sprites/Stage/";
		public 	const string SPRITE_MAP_PATH 		= "Sprites/Map/";
		public 	const string SPRITE_NUMBERS_PATH 	= "Sprites/Map/numbers/";
		public 	const string SETTING_PATH			= "Setting/";
		public  const string ASSETBUNDLE_PATH       = "Assets/ABResource/_Resources/";
		
		public const string RES_SPRITE                      = "AB/Sprite/";
		public const string RES_PREFAB                      = "AB/Prefab/";
		public const string RES_TEXTURE                     = "AB/Texture/";
		public const string RES_SOUND                       = "AB/Sound/";
		public const string RES_ATLAS                       = "AB/AtlasPrefab/";
		public const string RES_ENEMY_PREFAB                = "AB/EnemyPrefab/";
		public const string RES_CHARACTER_IMAGE             = "AB/Texture/CharacterImage/";
		public const string RES_CHARACTER_CUTIN             = "AB/Texture/CharacterCutin/cutin_";
		public const string RES_INGAME_BG_IMAGE             = "AB/Texture/IngameBackground/";
		public const string RES_CHARACTER_BATTLE_ICON       = "AB/Texture/CharacterBattleIcon/battle_";
		public const string RES_TIP                         = "AB/Texture/Tip/";
		public const string RES_FONT_PREFAB                 = "AB/Font/";
		/// <summary>
		/// Filled with string.Format, so string.Format(RES_BULLETS_PREFAB, "a") gives
		/// "AB/MultiAssets/Bullets_a/".
		/// </summary>
		public const string RES_BULLETS_PREFAB              = "AB/MultiAssets/Bullets_{0}/";				//スキン識別子
		public const string RES_EFFECT_PREFAB   			= "AB/MultiAssets/Effect_{0}/";					//スキン識別子
		public const string RES_MULTI_ASSET     			= "MultiAssets/";
        public const string RES_STORY_CHARACTER_PREFAB      = "AB/StoryCharacter/";


    }
}
