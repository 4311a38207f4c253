namespace ProjectDefine
{
	public class ProjectGlobalDefine
	{
		/// <summary>NGUI depths of a window's parts, relative to the window.</summary>
		public enum WINDOW_LOCAL_DEPTH
		{
			/// <summary>A material icon's frame, under the icon (depth 5) as on the battle result's drops.</summary>
			ICON_FRAME = 4,
		}
	}
}
