namespace ChartboostSDK
{
	public enum CBClickError
	{
		// The CBURL to handle was invalid
		UriInvalid,
		
		// The device does not recognize the scheme (typically mraid://)
		UriUnrecognized,
		
		// The Age Gate failed to load
		AgeGateFailure,
		
		// There was an internal error
		Internal
	}
	
	public enum CBLevelType
	{
		/// <summary>
		/// Values start at 1 and are set explicitly, so reordering members keeps their numbers.
		/// </summary>
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA = 2,
		CHARACTER_LEVEL = 3,
		OTHER_SEQUENTIAL = 4,
		OTHER_NONSEQUENTIAL = 5
	}

	public enum CBStatusBarBehavior
	{
		Ignore,
		RespectButtons,
		Respect
	}

}
