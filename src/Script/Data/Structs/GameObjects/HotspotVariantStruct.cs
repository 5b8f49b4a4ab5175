/*
 * An alternative set of hotspots for a segment, identified by id.
 */
namespace Script.Data.Structs.GameObjects
{
	[System.Serializable]
	public struct HotspotVariantStruct
	{
		public string id;
		public HotSpotStruct[] hotspots;
	}
}
