namespace Script.Logic.items
{
	/// <summary>
	/// A patrol beast that electrocutes the runner.
	/// </summary>
	public class ElectricBeast : PatrolBeast
	{
	}
}
