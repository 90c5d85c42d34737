using Sfs2X.Entities.Data;

/// <summary>
/// A reply of the server (or of the connection), waiting in SFSAPIRequestQueue to be resolved: the type of the
/// request it answers and its parameters.
/// </summary>
public class IncomingRequest
{
	public readonly RequestType type;
	public readonly SFSObject parameters;

	public IncomingRequest(RequestType type, SFSObject parameters)
	{
		this.type = type;
		this.parameters = parameters;
	}
}
