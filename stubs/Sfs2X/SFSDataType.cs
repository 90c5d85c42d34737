// Stand-in for the SmartFoxServer 2X client's SFSDataType (Sfs2X.Entities.Data): the type tag of each value in an SFSObject or SFSArray.
namespace Sfs2X.Entities.Data
{
    /// <summary>The value types the stand-in's SFSObject and SFSArray hold, numbered as on the SmartFox wire.</summary>
    public enum SFSDataType
    {
        BOOL = 1,
        BYTE = 2,
        SHORT = 3,
        INT = 4,
        LONG = 5,
        FLOAT = 6,
        DOUBLE = 7,
        UTF_STRING = 8,
        BOOL_ARRAY = 9,
        INT_ARRAY = 12,
        LONG_ARRAY = 13,
        UTF_STRING_ARRAY = 16,
        SFS_ARRAY = 17,
        SFS_OBJECT = 18
    }
}
