/*
 * String constants ending in an underscore, used as the leading part of icon atlas names for world
 * list, character, equipment and common items.
 */
namespace Define
{
	public class AtlasNamePrefix
	{
		public  const string	WORLD_LIST_ICON_PREFIX      = "atlas_world_list_icon_";
		public  const string	CHARACTER_ICON_PREFIX		= "atlas_character_icon_";
		public  const string 	EQUIP_ITEM_ICON_PREFIX		= "atlas_equip_icon_";
		public  const string 	COMMON_ITEM_ICON_PREFIX 	= "atlas_item_icon_";

	}
}
