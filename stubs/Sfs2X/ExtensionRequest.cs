// Stand-in for the SmartFoxServer 2X client's requests (Sfs2X.Requests): IRequest and ExtensionRequest.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
    }

    /// <summary>A command for the server's zone extension, with its parameters.</summary>
    public class ExtensionRequest : IRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters)
        {
            ExtCmd = extCmd;
            Parameters = parameters ?? new SFSObject();
        }

        public string ExtCmd { get; private set; }

        public ISFSObject Parameters { get; private set; }
    }
}
