/// <summary>
/// File error codes, download freshness states, and how much a remote file is required.
/// </summary>
public enum RemoteFileError
{
	NoError,
	NoDiskSpace,
	IllegalOperation
}

public enum RemoteDownloadStatus 
{
	UpToDate,
	OutOfDate,
	NotDownloaded,
}

public enum RemoteFileRequirementStatus
{
	NotRequired,
	Mandatory,
	Optional,
	WillBeRequired,
	Garbage,
	Undefinied
}
