/// <summary>
/// Text ids of the Others sheet. The labels of the skill activations follow BasicAttack in the order of
/// ParameterActivation.
/// </summary>
public enum Others
{
	BasicAttack = 0
}
