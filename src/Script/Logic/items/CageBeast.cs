namespace Script.Logic.items
{
	/// <summary>
	/// A patrol beast that locks the runner in a cage.
	/// </summary>
	public class CageBeast : PatrolBeast
	{
	}
}
