// Stand-in for Google Play Games (GooglePlayGames): the "device" is signed in to the Google account named by
// PLAY_GAMES_ACCOUNT; unset, sign-in fails. Sign-in answers a second later, as a device does not answer at once.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh) => this;

            public Builder RequestIdToken() => this;

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;

        public static PlayGamesPlatform Instance { get; private set; }

        public ILocalUser localUser { get; } = new PlayGamesLocalUser();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        // The PlayFab stand-in turns this code back into the account.
        public string GetServerAuthCode() => ((PlayGamesLocalUser)localUser).Email;
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public string Email { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            Engine.Later(1f, () =>
            {
                Email = Environment.GetEnvironmentVariable("PLAY_GAMES_ACCOUNT");
                callback(!string.IsNullOrEmpty(Email));
            });
        }
    }
}
