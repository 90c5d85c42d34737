/// <summary>
/// Four choice subtypes: put, skill activation, end round and parameter request.
/// </summary>
public enum ChoiceSubtype
{
	Put,
	SkillActivation,
	EndRound,
	ParameterRequest
}
