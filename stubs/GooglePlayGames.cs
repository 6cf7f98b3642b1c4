// Stand-in for Google Play Games sign-in, saved games, achievements and leaderboards: kept in memory, nothing leaves the machine.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// The Play Games platform. The engine's Social calls come here (see UnityEngine.SocialPlatforms.cs).
    /// </summary>
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform s_instance;

        // Achievement progress and best leaderboard scores reported while signed in.
        private static readonly Dictionary<string, double> s_progress = new Dictionary<string, double>();
        private static readonly Dictionary<string, long> s_scores = new Dictionary<string, long>();

        private readonly PlayGamesLocalUser m_localUser;
        private readonly MemorySavedGameClient m_savedGame;

        private PlayGamesPlatform(PlayGamesClientConfiguration config)
        {
            m_localUser = new PlayGamesLocalUser(config);
            m_savedGame = new MemorySavedGameClient(m_localUser);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
                }
                return s_instance;
            }
        }

        public ISavedGameClient SavedGame { get { return m_savedGame; } }

        internal PlayGamesLocalUser localUser { get { return m_localUser; } }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            s_instance = new PlayGamesPlatform(config);
        }

        /// <summary>
        /// Makes this the platform behind the engine's Social; here it is the only one, so there is nothing to switch.
        /// </summary>
        public static void Activate()
        {
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            bool signedIn = m_localUser.authenticated;
            if (signedIn)
            {
                double old;
                s_progress.TryGetValue(achievementId, out old);
                s_progress[achievementId] = Math.Max(old, progress);
                UnityEngine.Debug.Log("[Play Games] achievement " + achievementId + " " + progress + "%");
            }
            callback?.Invoke(signedIn);
        }

        internal void ReportScore(long score, string board, Action<bool> callback)
        {
            bool signedIn = m_localUser.authenticated;
            if (signedIn)
            {
                long best;
                if (!s_scores.TryGetValue(board, out best) || score > best)
                {
                    s_scores[board] = score;
                }
                UnityEngine.Debug.Log("[Play Games] leaderboard " + board + " " + score);
            }
            callback?.Invoke(signedIn);
        }

        // There is no Play Games overlay here: the achievement and leaderboard screens are only named in the log.
        internal void ShowAchievementsUI()
        {
            UnityEngine.Debug.Log("[Play Games] achievements screen");
        }

        internal void ShowLeaderboardUI()
        {
            UnityEngine.Debug.Log("[Play Games] leaderboard screen");
        }

        public void SignOut()
        {
            m_localUser.SignOut();
        }
    }

    /// <summary>
    /// The player signed in to Play Games. There is no account on this machine: Authenticate answers
    /// false unless a test has set <see cref="SignInSucceeds"/>.
    /// </summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        /// <summary>
        /// Set only by tests: when true, Authenticate signs in as a test player.
        /// </summary>
        public static bool SignInSucceeds;

        private readonly PlayGamesClientConfiguration m_config;
        private bool m_authenticated;

        internal PlayGamesLocalUser(PlayGamesClientConfiguration config)
        {
            m_config = config;
        }

        public bool authenticated { get { return m_authenticated; } }

        public string userName { get { return m_authenticated ? "Player" : string.Empty; } }

        /// <summary>
        /// The account's e-mail, given only when the configuration asked for it.
        /// </summary>
        public string Email { get { return m_authenticated && m_config.RequestsEmail ? "player@mail.example" : string.Empty; } }

        public void Authenticate(Action<bool> callback)
        {
            m_authenticated = SignInSucceeds;
            callback?.Invoke(m_authenticated);
        }

        internal void SignOut()
        {
            m_authenticated = false;
        }
    }

    /// <summary>
    /// Saved games held in memory by file name, for as long as the process runs.
    /// </summary>
    internal class MemorySavedGameClient : ISavedGameClient
    {
        private static readonly Dictionary<string, byte[]> s_files = new Dictionary<string, byte[]>();

        private readonly PlayGamesLocalUser m_user;

        internal MemorySavedGameClient(PlayGamesLocalUser user)
        {
            m_user = user;
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!m_user.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            // Opening a file that does not exist yet creates it empty.
            if (!s_files.ContainsKey(filename))
            {
                s_files[filename] = new byte[0];
            }
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata(filename));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedGameMetadata game = metadata as SavedGameMetadata;
            if (!m_user.authenticated || game == null)
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            completedCallback(SavedGameRequestStatus.Success, (byte[])s_files[game.Filename].Clone());
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameMetadata game = metadata as SavedGameMetadata;
            if (!m_user.authenticated || game == null)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            s_files[game.Filename] = (byte[])updatedBinaryData.Clone();
            callback(SavedGameRequestStatus.Success, game);
        }

        // There is no selection screen here: it closes at once with nothing chosen.
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            callback(m_user.authenticated ? SelectUIStatus.UserClosedUI : SelectUIStatus.AuthenticationError, null);
        }
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        internal SavedGameMetadata(string filename)
        {
            Filename = filename;
        }

        internal string Filename { get; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal bool RequestsEmail { get; private set; }

        public class Builder
        {
            private readonly PlayGamesClientConfiguration m_config = new PlayGamesClientConfiguration();

            // Saved games are always on in this stand-in.
            public Builder EnableSavedGames()
            {
                return this;
            }

            public Builder RequestEmail()
            {
                m_config.RequestsEmail = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return m_config;
            }
        }
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    /// <summary>
    /// A saved game as the client hands it out; the code only passes it back.
    /// </summary>
    public interface ISavedGameMetadata
    {
    }

    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public enum SelectUIStatus
    {
        UserClosedUI,
        AuthenticationError
    }

    /// <summary>
    /// A change to a saved game's description and played time. The stand-in keeps only the data, so these go unused.
    /// </summary>
    public class SavedGameMetadataUpdate
    {
        public class Builder
        {
            public Builder WithUpdatedDescription(string description)
            {
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }
}
