/*
 * A spot in a segment at X and Y, with candidate objects and a group.
 */
namespace Script.Data.Structs.GameObjects
{
	[System.Serializable]
	public struct HotSpotStruct
	{
		public string Id;
		public int X;
		public int Y;
		public int Percentage;
		public GameObjectStruct[] GameObjects;
		public string Group;
	}
}
