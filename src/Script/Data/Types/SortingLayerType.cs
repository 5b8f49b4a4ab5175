/*
 * Holds sorting layer names as string constants, so renderers can be given a layer by name in one
 * place.
 */
namespace Script.Data.Types {
	public class SortingLayerType {
		public const string Default 		= "Default";
		public const string Foreground 		= "Foreground";
		public const string Midground 		= "Midground";
		public const string Background		= "Background";
		public const string Runner 			= "Runner";
		public const string GameItems   	= "GameItems";        
		public const string FX		        = "FX";
		public const string GUI        		= "GUI";
	}
}
