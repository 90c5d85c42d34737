// Stand-in for the JSONObject plug-in: only the string value (str) that src/ reads.
public class JSONObject
{
    /// <summary>The value of a string node.</summary>
    public string str;
}
