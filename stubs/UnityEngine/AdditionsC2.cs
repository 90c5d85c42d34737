// Stand-in additions for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms.ILocalUser): no social platform runs here, so the local user is never signed in.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static partial class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string userName { get { return string.Empty; } }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public partial interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
    }
}
