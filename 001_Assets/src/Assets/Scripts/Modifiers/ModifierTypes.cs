namespace Modifiers
{
	/// <summary>
	/// The hats a player can wear. Sound events use the names (ToString()).
	/// </summary>
	public enum Plumage
	{
		Default,
		GradHat,
		Cylinder,
		Halo,
		Tophat,
		Crown,
		BambooHat,
		VikingHelm,
		PotHat,
		CakeHat,
		CuteHat,
		PartyHat,
		Bow
	}

	/// <summary>
	/// What bursts from a player who is hit. Sound events use the names (ToString()).
	/// </summary>
	public enum FeatherBurst
	{
		Default,
		Hearts,
		Ghale,
		Leaf,
		Star,
		Numbers,
		Blossom,
		Bell,
		Feet
	}

	/// <summary>
	/// The sword a player holds. Sound events use the names (ToString()).
	/// </summary>
	public enum Sword
	{
		Default,
		Old,
		Swimitar,
		Warfan,
		Cane,
		Stick,
		Staff,
		Guitar,
		Umbrella,
		Flower,
		Leek,
		Paper
	}
}
