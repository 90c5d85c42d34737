using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// data exchange is done via GameMessages (string serializable)
public class GameMessage
{
    public GameMessageType Type;

    public Dictionary<GameMessageParameter, int> IntParameters = new Dictionary<GameMessageParameter, int>();
    public Dictionary<GameMessageParameter, float> FloatParameters = new Dictionary<GameMessageParameter, float>();
    public Dictionary<GameMessageParameter, string> StringParameters = new Dictionary<GameMessageParameter, string>();
    public Dictionary<GameMessageParameter, int[]> IntTableParameters = new Dictionary<GameMessageParameter, int[]>();

    public GameMessage()
    {
    }

    // this can be used to create new messages with given parameters.
    // type is GameMessageType, and pairs follow (GameMessageParameter, value);
    // can accept int, float, string, int[] as values. 
    public GameMessage(GameMessageType type, params object[] parameters)
    {
        this.Type = type;
        // Arguments are read as (parameter, value) pairs. With an odd count, the last argument is
        // ignored.
        for (var i = 0; i < parameters.Length / 2; i++)
        {
            var p = (GameMessageParameter)parameters[2 * i];
            // Values are matched on their exact runtime type, and any other type is skipped. For
            // example, 1.5 is a double, not a float, so it is dropped; write 1.5f instead.
            var pType = parameters[2 * i + 1].GetType();
            if (pType == typeof(int)) IntParameters.SetValue(p, (int)parameters[2 * i + 1]);
            if (pType == typeof(float)) FloatParameters.SetValue(p, (float)parameters[2 * i + 1]);
            if (pType == typeof(string)) StringParameters.SetValue(p, (string)parameters[2 * i + 1]);
            if (pType == typeof(int[])) IntTableParameters.SetValue(p, (int[])parameters[2 * i + 1]);
        }
    }

    public int Player
    {
        get
        {
            // Throws when no Player parameter has been set.
            return IntParameters[GameMessageParameter.Player];
        }
        set
        {
            IntParameters.SetValue(GameMessageParameter.Player, value);
        }
    }

    public GameResultReason ResultReason
    {
        get
        {
            // A missing Surrender parameter reads as reason 0.
            return (GameResultReason)(IntParameters.ContainsKey(GameMessageParameter.Surrender) ? IntParameters[GameMessageParameter.Surrender] : 0);
        }
        set
        {
            IntParameters.SetValue(GameMessageParameter.Surrender, (int)value);
        }
    }

    // helper to get if the message is a result
    public bool IsGameOver
    {
        // These checks depend on the enum member names. Renaming a member or changing its prefix
        // changes how the message is classified.
        get { return Type.ToString().StartsWith("GAME_OVER"); }
    }

    // helper to get if the message is a synchronize
    public bool IsSynchronizeMessage
    {
        get { return Type.ToString().StartsWith("SYNC"); }
    }

    // helper to get if the message is a timer event
    public bool IsTimerMessage
    {
        get { return Type.ToString().StartsWith("TIMER"); }
    }

    // helper to get if the message is a animation event
    public bool IsAnimationMessage
    {
        get { return Type.ToString().StartsWith("ANIM"); }
    }

    // helper to get if this message is a request
    public bool IsRequest
    {
        get { return Type.ToString().StartsWith("REQUEST"); }
    }

    public override string ToString()
    {
        var message = "Type: " + Type + " ";
        foreach (var p in IntParameters.Keys) message = message + p + "(int): " + IntParameters[p] + ", ";
        foreach (var p in FloatParameters.Keys) message = message + p + "(float): " + FloatParameters[p] + ", ";
        foreach (var p in StringParameters.Keys) message = message + p + "(string): " + StringParameters[p] + ", ";
        // This is a readable form for logging only, with a trailing ", ". It cannot be parsed
        // back; use Serialized for that.
        foreach (var p in IntTableParameters.Keys) message = message + p + "(int[]): " + IntArrayToString(IntTableParameters[p]) + ", ";
        return message;
    }

    public override bool Equals(object obj)
    {
        var otherMessage = obj as GameMessage;
        if (otherMessage == null) return false;
        if (Type != otherMessage.Type) return false;
        if (IntParameters.Count != otherMessage.IntParameters.Count) return false;
        if (FloatParameters.Count != otherMessage.FloatParameters.Count) return false;
        if (StringParameters.Count != otherMessage.StringParameters.Count) return false;
        if (IntTableParameters.Count != otherMessage.IntTableParameters.Count) return false;
        foreach (var p in IntParameters.Keys)
        {
            if (!otherMessage.IntParameters.ContainsKey(p)) return false;
            if (IntParameters[p] != otherMessage.IntParameters[p]) return false;
        }
        foreach (var p in FloatParameters.Keys)
        {
            if (!otherMessage.FloatParameters.ContainsKey(p)) return false;
            if (FloatParameters[p] != otherMessage.FloatParameters[p]) return false;
        }
        foreach (var p in StringParameters.Keys)
        {
            if (!otherMessage.StringParameters.ContainsKey(p)) return false;
            if (StringParameters[p] != otherMessage.StringParameters[p]) return false;
        }
        foreach (var p in IntTableParameters.Keys)
        {
            if (!otherMessage.IntTableParameters.ContainsKey(p)) return false;
            if (!CompareIntArrays(IntTableParameters[p], otherMessage.IntTableParameters[p])) return false;
        }
        return true;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    // This is just a handy helper to directly use the static method for serializing.
    public string Serialized()
    {
        return GameMessage.Serialize(this);
    }

    // this is the main function to serialize a single message in a compatible way, using modules SerializeStringParameters,
    // SerializeIntParameters, SerializeFloatParameters, SerializeIntArrayParameters
    public static string Serialize(GameMessage msg)
    {
        if (msg == null) return string.Empty;
        // The type goes out as its integer value, and parameter keys do the same below. Both peers
        // must therefore share the same enum numbering, and reordering members changes what old
        // data means.
        var s0 = string.Empty + (int)msg.Type;
        var s1 = SerializeIntParameters(msg.IntParameters);
        var s2 = SerializeFloatParameters(msg.FloatParameters);
        var s3 = SerializeStringParameters(msg.StringParameters);
        var s4 = SerializeIntArrayParameters(msg.IntTableParameters);

        // The five sections are written in a fixed order that Deserialize reads back by index.
        // Keep the two in step.
        return StringEncoder.EncodeStringArray(new string[] { s0, s1, s2, s3, s4 });
    }

    // this is the main function to deserialize a single message in a compatible way, using modules DeSerializeStringParameters,
    // DeSerializeIntParameters, DeSerializeFloatParameters, DeSerializeIntArrayParameters
    public static GameMessage Deserialize(string serialized)
    {
        // An empty or null string stands for a null message.
        if (string.IsNullOrEmpty(serialized)) return null;
        var message = new GameMessage();
        // its expected that the string has all 5 sections.
        var split = StringEncoder.DecodeStringArray(serialized);

        // This needs all five sections. A malformed string throws here or in the section parsers
        // rather than returning null.
        message.Type = (GameMessageType)int.Parse(split[0]);
        message.IntParameters = DeserializeIntParameters(split[1]);
        message.FloatParameters = DeserializeFloatParameters(split[2]);
        message.StringParameters = DeserializeStringParameters(split[3]);
        message.IntTableParameters = DeserializeIntArrayParameters(split[4]);

        return message;
    }

    // returns a copy of this object
    public GameMessage Clone()
    {
        // The dictionaries are new, but the int[] values are shared with the original. Changing an
        // array element changes both messages.
        return new GameMessage()
        {
            Type = this.Type,
            IntParameters = new Dictionary<GameMessageParameter, int>(IntParameters),
            FloatParameters = new Dictionary<GameMessageParameter, float>(FloatParameters),
            StringParameters = new Dictionary<GameMessageParameter, string>(StringParameters),
            IntTableParameters = new Dictionary<GameMessageParameter, int[]>(IntTableParameters),
        };
    }

    // helper function to convert a request message to a request done message.
    public GameMessage ToDoneMessage()
    {
        var newMessage = Clone();

        object t = null;
        // Maps a type named X to X_DONE. It returns null when no such member exists, so callers
        // must handle null.
        if (Enum.IsDefined(typeof(GameMessageType), newMessage.Type.ToString() + "_DONE")) t = Enum.Parse(typeof(GameMessageType), newMessage.Type.ToString() + "_DONE");
        if (t == null) return null;

        newMessage.Type = (GameMessageType)t;

        return newMessage;
    }

    // the serializers are used outside the class in other serializers, this is just a way to
    // have all gamemessage serializers in one file.
    public static string SerializeMessageList(List<GameMessage> messages)
    {
        // The list itself must not be null.
        var serializedParts = new string[messages.Count];
        for (var i = 0; i < messages.Count; i++)
        {
            // A null entry becomes an empty part. Deserialize turns it back into null, so list
            // positions survive a round trip.
            if (messages[i] == null) serializedParts[i] = string.Empty;
            else serializedParts[i] = messages[i].Serialized();
        }
        return StringEncoder.EncodeStringArray(serializedParts);
    }

    // the serializers are used outside the class in other serializers, this is just a way to
    // have all gamemessage serializers in one file.
    public static List<GameMessage> DeserializeMessageList(string serialized)
    {
        var split = StringEncoder.DecodeStringArray(serialized);
        var messages = new List<GameMessage>(split.Length);
        for (var i = 0; i < split.Length; i++) messages.Add(GameMessage.Deserialize(split[i]));
        return messages;
    }

    // these functions are all to serialize a game message in a compatible way.
    static string SerializeIntParameters(Dictionary<GameMessageParameter, int> parameters)
    {
        var serializedParameterParts = new string[parameters.Count];
        int i = 0;
        foreach (var parameter in parameters.Keys)
        {
            serializedParameterParts[i++] = ((int)parameter) + ":" + parameters[parameter].ToString();
        }
        return StringEncoder.EncodeStringArray(serializedParameterParts);
    }

    static string SerializeFloatParameters(Dictionary<GameMessageParameter, float> parameters)
    {
        var serializedParameterParts = new string[parameters.Count];
        int i = 0;
        foreach (var parameter in parameters.Keys)
        {
            // Written and read (float.Parse below) in the invariant culture, round-trip, so peers
            // with other decimal separators read the same value.
            serializedParameterParts[i++] = ((int)parameter) + ":" + parameters[parameter].ToString("R", CultureInfo.InvariantCulture);
        }
        return StringEncoder.EncodeStringArray(serializedParameterParts);
    }

    static string SerializeStringParameters(Dictionary<GameMessageParameter, string> parameters)
    {
        var serializedParameterParts = new string[parameters.Count];
        int i = 0;
        foreach (var parameter in parameters.Keys)
        {
            serializedParameterParts[i++] = ((int)parameter) + ":" + parameters[parameter];
        }
        return StringEncoder.EncodeStringArray(serializedParameterParts);
    }

    static string SerializeIntArrayParameters(Dictionary<GameMessageParameter, int[]> parameters)
    {
        var serializedParameterParts = new string[parameters.Count];
        int i = 0;
        foreach (var parameter in parameters.Keys)
        {
            serializedParameterParts[i++] = ((int)parameter) + ":" + IntArrayToString(parameters[parameter]);
        }
        return StringEncoder.EncodeStringArray(serializedParameterParts);
    }

    // these functions are all to deserialize a game message in a compatible way.
    static Dictionary<GameMessageParameter, int> DeserializeIntParameters(string serialized)
    {
        var parameters = new Dictionary<GameMessageParameter, int>();
        var serializedParameterParts = StringEncoder.DecodeStringArray(serialized);
        for (var i = 0; i < serializedParameterParts.Length; i++)
        {
            var pair = serializedParameterParts[i].Split(':');
            parameters.SetValue((GameMessageParameter)int.Parse(pair[0]), int.Parse(pair[1]));
        }
        return parameters;
    }

    static Dictionary<GameMessageParameter, float> DeserializeFloatParameters(string serialized)
    {
        var parameters = new Dictionary<GameMessageParameter, float>();
        var serializedParameterParts = StringEncoder.DecodeStringArray(serialized);
        for (var i = 0; i < serializedParameterParts.Length; i++)
        {
            var pair = serializedParameterParts[i].Split(':');
            parameters.SetValue((GameMessageParameter)int.Parse(pair[0]), float.Parse(pair[1], CultureInfo.InvariantCulture));
        }
        return parameters;
    }

    static Dictionary<GameMessageParameter, string> DeserializeStringParameters(string serialized)
    {
        var parameters = new Dictionary<GameMessageParameter, string>();
        var serializedParameterParts = StringEncoder.DecodeStringArray(serialized);
        for (var i = 0; i < serializedParameterParts.Length; i++)
        {
            // Splitting into at most two parts keeps every ':' after the key inside the value, so
            // string values may contain colons. Int and float values never contain one, so a plain
            // split is enough for them.
            var pair = serializedParameterParts[i].Split(new[] { ':' }, 2);
            parameters.SetValue((GameMessageParameter)int.Parse(pair[0]), pair[1]);
        }
        return parameters;
    }

    static Dictionary<GameMessageParameter, int[]> DeserializeIntArrayParameters(string serialized)
    {
        var parameters = new Dictionary<GameMessageParameter, int[]>();
        var serializedParameterParts = StringEncoder.DecodeStringArray(serialized);
        for (var i = 0; i < serializedParameterParts.Length; i++)
        {
            var pair = serializedParameterParts[i].Split(':');
            parameters.SetValue((GameMessageParameter)int.Parse(pair[0]), StringToIntArray(pair[1]));
        }
        return parameters;
    }

    /// <summary>
    /// {3,-1,7} becomes "3,-1,7". An empty array becomes an empty string, which StringToIntArray
    /// maps back to an empty array.
    /// </summary>
    static string IntArrayToString(int[] array)
    {
        var result = string.Empty;
        for (var i = 0; i < array.Length; i++)
        {
            result += array[i].ToString();
            if (i != array.Length - 1) result += ",";
        }
        return result;
    }

    static int[] StringToIntArray(string str)
    {
        // An empty array is written as an empty string. Without this check, Split would yield one
        // empty part and int.Parse would throw.
        if (string.IsNullOrEmpty(str)) return new int[0];
        var split = str.Split(',');
        var result = new int[split.Length];
        for (var i = 0; i < split.Length; i++)
        {
            result[i] = int.Parse(split[i]);
        }
        return result;
    }

    static bool CompareIntArrays(int[] array1, int[] array2)
    {
        // Both arrays must be non-null.
        if (array1.Length != array2.Length) return false;
        for (var i = 0; i < array1.Length; i++)
        {
            if (array1[i] != array2[i]) return false;
        }
        return true;
    }
}

// <summary>Contains a list of conditions and actions.</summary>
public class GameActionData
{
    public List<GameCondition> Conditions = new List<GameCondition>();
    public List<GameAction> Actions = new List<GameAction>();

    public GameActionData()
    {
    }

    // Helper to easily create a action data filled with conditions and actions.
    // you can simply type "Parse(con1, con2, act1, act2)" conditions and actions can be mixed up.
    public static GameActionData Parse(params object[] conditionsAndActions)
    {
        var data = new GameActionData();
        for (var i = 0; i < conditionsAndActions.Length; i++)
        {
            // Conditions are tested first, so an object that is both goes only to Conditions.
            // Arguments of any other type are ignored, and the order within each list follows
            // argument order.
            var condition = conditionsAndActions[i] as GameCondition;
            if (condition != null)
            {
                data.Conditions.Add(condition);
                continue;
            }
            var action = conditionsAndActions[i] as GameAction;
            if (action != null)
            {
                data.Actions.Add(action);
            }
        }

        return data;
    }

    // returns a deep copy of this object
    public GameActionData Clone()
    {
        var clone = new GameActionData();
        clone.Conditions = new List<GameCondition>(Conditions.Count);
        clone.Actions = new List<GameAction>(Actions.Count);
        for (var i = 0; i < Conditions.Count; i++)
        {
            // Every entry must be non-null, because each element is copied through its own Clone.
            clone.Conditions.Add(Conditions[i].Clone());
        }
        for (var i = 0; i < Actions.Count; i++)
        {
            clone.Actions.Add(Actions[i].Clone());
        }

        return clone;
    }
}
