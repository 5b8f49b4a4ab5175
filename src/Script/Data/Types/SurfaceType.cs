/*
 * Names the surfaces as string constants and classifies them: TOP and BOTTOM_MIDDLE count as
 * upside down, the two middle ones as middle.
 */
namespace Script.Data.Types
{
	public struct SurfaceType
	{
		public const string
			NONE = "none",
			TOP = "top",
			BOTTOM = "bottom",
			TOP_MIDDLE = "top_middle",
			BOTTOM_MIDDLE = "bottom_middle";
		
		/// <summary>
		/// ALL leaves out NONE.
		/// </summary>
		public static string[] ALL = new string[]
		{
			TOP, BOTTOM, TOP_MIDDLE, BOTTOM_MIDDLE
		};

		public static bool IsUpsideDown(string surface)
		{
			return surface == SurfaceType.TOP || surface == SurfaceType.BOTTOM_MIDDLE;
		}

		public static bool IsMiddle(string surface)
		{
			return surface == SurfaceType.BOTTOM_MIDDLE || surface == SurfaceType.TOP_MIDDLE;
		}
	}

}
