// Stand-in for the game's own Android plug-in classes reached through the Java bridge (AndroidJavaClass.CallStatic):
// the classes named here answer their static calls from this machine; any other class still has no Java VM.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        /// <summary>The static methods of the plug-in class that this object stands for, by name; null for none.</summary>
        protected Func<string, object[], object> plugin;
    }

    public partial class AndroidJavaClass
    {
        /// <summary>The plug-in classes that answer, by Java class name.</summary>
        public static readonly Dictionary<string, Func<string, object[], object>> Plugins = new Dictionary<string, Func<string, object[], object>>
        {
            // The device's locale as Java's Locale.toString() writes it, e.g. "en_US".
            { "com.ixmero.unityplugins.IXMEROAndroidHelper", (method, args) => method == "getLocale" ? CultureInfo.CurrentCulture.Name.Replace('-', '_') : throw NoVm(method) },
        };
    }
}
