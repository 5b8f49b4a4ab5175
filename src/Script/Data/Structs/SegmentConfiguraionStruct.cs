/*
 * The configured segments, held as an array of segment data.
 */
using Script.Data.Structs.GameObjects;

namespace Script.Data.Structs
{
	[System.Serializable]
	public struct SegmentConfiguraionStruct
	{
		public SegmentDataStruct[] Segments;
	}
}
