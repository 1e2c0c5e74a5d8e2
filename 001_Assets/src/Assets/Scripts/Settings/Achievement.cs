/// <summary>
/// The achievements a player can earn.
/// </summary>
public enum Achievement
{
	Chambara,
	BlindSamurai,
	FlyBird,
	EyesOnTheBackOfYourHead,
	ScaredCrowNoMore
}
