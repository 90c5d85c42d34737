/// <summary>Ids of texts of the Interface language sheet that the code names.</summary>
public enum Interface
{
	HallOfFame
}
