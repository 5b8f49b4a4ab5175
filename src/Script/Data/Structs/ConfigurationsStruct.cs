/*
 * The configuration's three parts: segments, regions and game constants.
 */
namespace Script.Data.Structs
{
	[System.Serializable]
	public struct ConfigurationsStruct
	{
		public SegmentConfiguraionStruct Segments;
		public RegionConfigurationStruct Regions;
		public ConstantsStruct Constants;
	}
}
