// Stand-in for Unity's Social API (see README): no platform to sign in to, so authentication always fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new OfflineUser();

        private sealed class OfflineUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) => callback(false);
        }
    }
}
