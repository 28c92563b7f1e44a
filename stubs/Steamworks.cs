// Steamworks stand-in: a plain in-process replacement for the Steam client, which cannot be had
// here. It holds only the members that the game calls. Stats, achievements, leaderboards and
// lobbies live in this process's memory for one local account; the subscribed workshop items are
// the .zip files (legacy items) and the subfolders (newer items, installed as folders) in the folder
// named by the environment variable GCM_WORKSHOP_FOLDER (none when it is not set or the folder does
// not exist). Calls complete at once and their results, like the callbacks, are handed out by
// SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1, k_EResultFail, k_EResultInvalidParam }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal, k_ELeaderboardDataRequestGlobalAroundUser }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest, k_ELeaderboardUploadScoreMethodForceUpdate }
    public enum EUserUGCList { k_EUserUGCList_Subscribed }
    public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_UsableInGame }
    public enum EUserUGCListSortOrder { k_EUserUGCListSortOrder_SubscriptionDateDesc }
    public enum ELobbyType { k_ELobbyTypePublic }

    public struct AppId_t { public uint m_AppId; public AppId_t(uint value) { m_AppId = value; } }
    public struct AccountID_t { public uint m_AccountID; public AccountID_t(uint value) { m_AccountID = value; } }
    public struct SteamAPICall_t { public ulong m_SteamAPICall; public SteamAPICall_t(ulong value) { m_SteamAPICall = value; } }
    public struct PublishedFileId_t { public ulong m_PublishedFileId; public PublishedFileId_t(ulong value) { m_PublishedFileId = value; } }
    public struct UGCQueryHandle_t { public ulong m_UGCQueryHandle; public UGCQueryHandle_t(ulong value) { m_UGCQueryHandle = value; } }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; } }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
        public override string ToString() { return m_SteamLeaderboard.ToString(); }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong value) { m_SteamID = value; }
        public AccountID_t GetAccountID() { return new AccountID_t((uint)m_SteamID); }
    }

    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
        public static explicit operator ulong(CGameID id) { return id.m_GameID; }
    }

    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; public uint m_nCurProgress; public uint m_nMaxProgress; }
    public struct NumberOfCurrentPlayers_t { public byte m_bSuccess; public int m_cPlayers; }
    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
    public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; public SteamLeaderboard_t m_hSteamLeaderboard; public int m_nScore; }
    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
    public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank; public int m_nScore; public int m_cDetails; }
    public struct SteamUGCQueryCompleted_t { public UGCQueryHandle_t m_handle; public EResult m_eResult; public uint m_unNumResultsReturned; public uint m_unTotalMatchingResults; }
    public struct SteamUGCDetails_t { public PublishedFileId_t m_nPublishedFileId; public EResult m_eResult; public string m_rgchTitle; }
    public struct LobbyMatchList_t { public const int k_iCallback = 1; public uint m_nLobbiesMatching; }
    public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }

    /// <summary>
    /// Hands a completed call's result to whoever set it.
    /// </summary>
    public class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T result, bool ioFailure);

        private readonly APIDispatchDelegate handler;

        private CallResult(APIDispatchDelegate handler) { this.handler = handler; }

        public static CallResult<T> Create(APIDispatchDelegate handler)
        {
            return new CallResult<T>(handler);
        }

        public void Set(SteamAPICall_t call)
        {
            SteamAPI.Await(call, result => handler((T)result, false));
        }
    }

    /// <summary>
    /// Hands every posted result of type T to its handler.
    /// </summary>
    public class Callback<T>
    {
        public delegate void DispatchDelegate(T result);

        public static Callback<T> Create(DispatchDelegate handler)
        {
            SteamAPI.Listen(typeof(T), result => handler((T)result));
            return new Callback<T>();
        }
    }

    public static class SteamAPI
    {
        private static ulong lastCall;
        private static readonly Dictionary<ulong, object> completed = new Dictionary<ulong, object>();
        private static readonly List<KeyValuePair<ulong, Action<object>>> awaited = new List<KeyValuePair<ulong, Action<object>>>();
        private static readonly List<KeyValuePair<Type, Action<object>>> listeners = new List<KeyValuePair<Type, Action<object>>>();
        private static readonly Queue<object> posted = new Queue<object>();

        public static bool Init() { return true; }

        public static bool IsSteamRunning() { return true; }

        /// <summary>
        /// Delivers every posted callback and every awaited call that has completed.
        /// </summary>
        public static void RunCallbacks()
        {
            while (posted.Count > 0)
            {
                object result = posted.Dequeue();
                foreach (var listener in listeners.Where(l => l.Key == result.GetType()).ToList())
                    listener.Value(result);
            }
            foreach (var waiter in awaited.Where(w => completed.ContainsKey(w.Key)).ToList())
            {
                awaited.Remove(waiter);
                waiter.Value(completed[waiter.Key]);
            }
        }

        internal static SteamAPICall_t Complete(object result)
        {
            completed[++lastCall] = result;
            return new SteamAPICall_t(lastCall);
        }

        internal static bool IsCompleted(SteamAPICall_t call)
        {
            return completed.ContainsKey(call.m_SteamAPICall);
        }

        internal static object Result(SteamAPICall_t call)
        {
            object result;
            completed.TryGetValue(call.m_SteamAPICall, out result);
            return result;
        }

        internal static void Await(SteamAPICall_t call, Action<object> handler)
        {
            awaited.Add(new KeyValuePair<ulong, Action<object>>(call.m_SteamAPICall, handler));
        }

        internal static void Listen(Type type, Action<object> handler)
        {
            listeners.Add(new KeyValuePair<Type, Action<object>>(type, handler));
        }

        internal static void Post(object result)
        {
            posted.Enqueue(result);
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() { return new AppId_t(1); }

        public static bool IsAPICallCompleted(SteamAPICall_t call, out bool failed)
        {
            failed = false;
            return SteamAPI.IsCompleted(call);
        }

        /// <summary>
        /// Copies a completed call's result into the buffer when it is of the expected kind (its
        /// k_iCallback) and fits; otherwise it copies nothing and reports a failure.
        /// </summary>
        public static bool GetAPICallResult(SteamAPICall_t call, IntPtr callback, int size, int expected, out bool failed)
        {
            object result = SteamAPI.Result(call);
            FieldInfo kind = result == null ? null : result.GetType().GetField("k_iCallback");
            failed = kind == null || (int)kind.GetValue(null) != expected || Marshal.SizeOf(result) > size;
            if (!failed)
                Marshal.StructureToPtr(result, callback, false);
            return !failed;
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() { return new CSteamID(1); }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }

        public static string GetFriendPersonaName(CSteamID user) { return Environment.UserName; }

        public static void ActivateGameOverlayToWebPage(string url) { Console.WriteLine(url); }
    }

    public static class SteamUserStats
    {
        private class Row { public CSteamID User; public int Score; public int[] Details; }

        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private static readonly HashSet<string> achieved = new HashSet<string>();
        private static readonly List<string> unstored = new List<string>();
        private static readonly List<string> boardNames = new List<string>();
        private static readonly List<List<Row>> boards = new List<List<Row>>();
        private static readonly List<List<Row>> downloads = new List<List<Row>>();
        private static readonly List<int> downloadStarts = new List<int>();

        private static ulong GameID { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }

        public static bool RequestCurrentStats()
        {
            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetStat(string name, out int data)
        {
            stats.TryGetValue(name, out data);
            return true;
        }

        public static bool SetStat(string name, int data)
        {
            stats[name] = data;
            return true;
        }

        public static bool GetAchievement(string name, out bool achievedIt)
        {
            achievedIt = achieved.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (achieved.Add(name))
                unstored.Add(name);
            return true;
        }

        public static string GetAchievementDisplayAttribute(string name, string key) { return name; }

        /// <summary>
        /// Posts UserStatsStored_t, and UserAchievementStored_t for each achievement set since the
        /// last store.
        /// </summary>
        public static bool StoreStats()
        {
            SteamAPI.Post(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            foreach (string name in unstored)
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
            unstored.Clear();
            return true;
        }

        public static SteamAPICall_t GetNumberOfCurrentPlayers()
        {
            return SteamAPI.Complete(new NumberOfCurrentPlayers_t { m_bSuccess = 1, m_cPlayers = 1 });
        }

        /// <summary>
        /// Finds the board of that name, creating it on first use; an empty name is not found.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string name)
        {
            if (string.IsNullOrEmpty(name))
                return SteamAPI.Complete(new LeaderboardFindResult_t());
            if (!boardNames.Contains(name))
            {
                boardNames.Add(name);
                boards.Add(new List<Row>());
            }
            return SteamAPI.Complete(new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)boardNames.IndexOf(name) + 1),
                m_bLeaderboardFound = 1
            });
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t board, ELeaderboardUploadScoreMethod method, int score, int[] details, int detailCount)
        {
            List<Row> rows = boards[(int)board.m_SteamLeaderboard - 1];
            CSteamID user = SteamUser.GetSteamID();
            Row row = rows.FirstOrDefault(r => r.User.m_SteamID == user.m_SteamID);
            if (row == null)
                rows.Add(row = new Row { User = user, Score = int.MinValue });
            if (method == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || score > row.Score)
            {
                row.Score = score;
                row.Details = details.Take(detailCount).ToArray();
            }
            rows.Sort((a, b) => b.Score.CompareTo(a.Score));
            return SteamAPI.Complete(new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_hSteamLeaderboard = board, m_nScore = score });
        }

        /// <summary>
        /// Global takes ranks start to end (rank 1 first; 0 counts as 1); GlobalAroundUser takes the
        /// rows from start to end around the user's own row, none when the user has no row.
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t board, ELeaderboardDataRequest request, int start, int end)
        {
            List<Row> rows = boards[(int)board.m_SteamLeaderboard - 1];
            int first = Math.Max(start, 1) - 1, last = end - 1;
            if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
            {
                int own = rows.FindIndex(r => r.User.m_SteamID == SteamUser.GetSteamID().m_SteamID);
                first = own < 0 ? 0 : Math.Max(own + start, 0);
                last = own < 0 ? -1 : own + end;
            }
            last = Math.Min(last, rows.Count - 1);
            downloads.Add(rows.Skip(first).Take(last - first + 1).ToList());
            downloadStarts.Add(first);
            return SteamAPI.Complete(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = board,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)downloads.Count),
                m_cEntryCount = downloads[downloads.Count - 1].Count
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t entries, int index, out LeaderboardEntry_t entry, int[] details, int detailMax)
        {
            entry = new LeaderboardEntry_t();
            List<Row> rows = downloads[(int)entries.m_SteamLeaderboardEntries - 1];
            if (index < 0 || index >= rows.Count)
                return false;
            Row row = rows[index];
            entry.m_steamIDUser = row.User;
            entry.m_nGlobalRank = downloadStarts[(int)entries.m_SteamLeaderboardEntries - 1] + index + 1;
            entry.m_nScore = row.Score;
            entry.m_cDetails = Math.Min(row.Details.Length, detailMax);
            Array.Copy(row.Details, details, entry.m_cDetails);
            return true;
        }
    }

    public static class SteamUGC
    {
        private static readonly List<string[]> queries = new List<string[]>();

        private static string[] SubscribedItems()
        {
            string folder = Environment.GetEnvironmentVariable("GCM_WORKSHOP_FOLDER");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return new string[0];
            return Directory.GetFiles(folder, "*.zip").Concat(Directory.GetDirectories(folder)).OrderBy(f => f).ToArray();
        }

        public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t account, EUserUGCList list, EUGCMatchingUGCType type, EUserUGCListSortOrder order, AppId_t creatorApp, AppId_t consumerApp, uint page)
        {
            queries.Add(SubscribedItems());
            return new UGCQueryHandle_t((ulong)queries.Count);
        }

        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            uint count = (uint)queries[(int)handle.m_UGCQueryHandle - 1].Length;
            return SteamAPI.Complete(new SteamUGCQueryCompleted_t
            {
                m_handle = handle,
                m_eResult = EResult.k_EResultOK,
                m_unNumResultsReturned = count,
                m_unTotalMatchingResults = count
            });
        }

        /// <summary>
        /// The item's id is the query's handle and index; its title is the zip file's name.
        /// </summary>
        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t details)
        {
            details = new SteamUGCDetails_t();
            string[] items = queries[(int)handle.m_UGCQueryHandle - 1];
            if (index >= items.Length)
                return false;
            details.m_nPublishedFileId = new PublishedFileId_t((handle.m_UGCQueryHandle << 32) | index);
            details.m_eResult = EResult.k_EResultOK;
            details.m_rgchTitle = Path.GetFileNameWithoutExtension(items[index]);
            return true;
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle)
        {
            queries[(int)handle.m_UGCQueryHandle - 1] = null;
            return true;
        }

        /// <summary>
        /// A zip is a legacy item installed as that one file; a folder is a newer item installed
        /// as that folder.
        /// </summary>
        public static bool GetItemInstallInfo(PublishedFileId_t item, out ulong sizeOnDisk, out string folder, uint folderSize, out bool legacyItem)
        {
            string[] items = queries[(int)(item.m_PublishedFileId >> 32) - 1];
            folder = items[(int)(item.m_PublishedFileId & uint.MaxValue)];
            legacyItem = File.Exists(folder);
            sizeOnDisk = (ulong)(legacyItem ? new[] { folder } : Directory.GetFiles(folder, "*", SearchOption.AllDirectories)).Sum(f => new FileInfo(f).Length);
            return true;
        }
    }

    public static class SteamMatchmaking
    {
        private static readonly List<CSteamID> lobbies = new List<CSteamID>();

        public static SteamAPICall_t RequestLobbyList()
        {
            return SteamAPI.Complete(new LobbyMatchList_t { m_nLobbiesMatching = (uint)lobbies.Count });
        }

        public static SteamAPICall_t CreateLobby(ELobbyType type, int maxMembers)
        {
            CSteamID lobby = new CSteamID((ulong)lobbies.Count + 1);
            lobbies.Add(lobby);
            return SteamAPI.Complete(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = lobby.m_SteamID });
        }

        public static CSteamID GetLobbyByIndex(int index) { return lobbies[index]; }

        /// <summary>
        /// Nothing sets lobby data, so every key is empty.
        /// </summary>
        public static string GetLobbyData(CSteamID lobby, string key) { return ""; }
    }
}
