/*
 * Leading parts of asset names for the bullet and effect groups.
 */
namespace Define
{
	public class MultiAssetNamePrefix
	{
		public const string	BULLETS_PREFIX = "bullets_";	
		public const string EFFECT_PREFIX = "effect_";
		
	}
}
