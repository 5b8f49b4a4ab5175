/*
 * The configured regions, held as an array of region data.
 */
using Script.Data.Structs.GameObjects;

namespace Script.Data.Structs
{
	[System.Serializable]
	public struct RegionConfigurationStruct
	{
		public RegionDataStruct[] Regions;
	}
}
