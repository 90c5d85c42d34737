// Stand-in for the SmartFoxServer 2X client's SFSDataWrapper (Sfs2X.Entities.Data): a value with its type tag.
namespace Sfs2X.Entities.Data
{
    public class SFSDataWrapper
    {
        public SFSDataWrapper(int type, object data)
        {
            Type = type;
            Data = data;
        }

        /// <summary>The SFSDataType of Data, as a number.</summary>
        public int Type { get; private set; }

        public object Data { get; private set; }
    }
}
