/*
 * Connects the game to Steam for workshop content and leaderboards. The constructor queries the
 * player's subscribed workshop items and unpacks each installed one under Content/Data/Workshop/,
 * deleting folders no longer subscribed, then reloads workshop jobs and effects. Leaderboard work
 * is a state machine held in static SearchState fields that Update advances each frame: find the
 * board for the current battle mode, download the global top entries and the entries around the
 * player, then upload any queued score. Steam delivers results to the CallResult handlers only
 * when Update reaches SteamAPI.RunCallbacks, and those handlers fill the shared static lists and
 * flags that GetLeaderboard reads. UpdateLeaderboard and SendScore start new work by resetting
 * states or queuing a score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Steamworks;
using ICSharpCode.SharpZipLib.Zip;

namespace Grand_Class_Melee
{
    class SteamScript
    {
        /// <summary>
        /// Leaderboard lookup state. Starting at NotSearching makes the first Update call start a
        /// lookup, and NotFound after a failed lookup stops Update from retrying until
        /// UpdateLeaderboard resets it.
        /// </summary>
        static SearchState findingLeaderboard = SearchState.NotSearching;
        /// <summary>
        /// Both download states start at NotFound, so Update downloads no entries until
        /// UpdateLeaderboard sets them to NotSearching.
        /// </summary>
        static SearchState downloadingLeaderboardGlobal = SearchState.NotFound;
        static SearchState downloadingLeaderboardLocal = SearchState.NotFound;
        /// <summary>
        /// Searching while an upload is in flight, so Update starts no second upload until
        /// OnUploadLeaderboard sets it back.
        /// </summary>
        static SearchState uploadingLeaderboard = SearchState.NotSearching;
        static SearchState downloadingSubscriptions = SearchState.NotSearching;
        /// <summary>
        /// Row count of the global download and the cap on rows read from either download.
        /// </summary>
        const int userCount = 10;

        /// <summary>
        /// Each CallResult routes one kind of Steam async call to its handler. They are created
        /// only when Steam initialized.
        /// </summary>
        private CallResult<SteamUGCQueryCompleted_t> m_query;
        private CallResult<NumberOfCurrentPlayers_t> m_NumberOfCurrentPlayers;
        private CallResult<LeaderboardFindResult_t> m_Leaderboard;
        private CallResult<LeaderboardScoreUploaded_t> m_LeaderboardUpload;
        private CallResult<LeaderboardScoresDownloaded_t> m_LeaderboardDownloadGlobal;
        private CallResult<LeaderboardScoresDownloaded_t> m_LeaderboardDownloadLocal;


        /// <summary>
        /// onLeaderboard becomes true once the around-player download returns a row, and onTop10
        /// when the player's own row there ranks 10 or better. GetLeaderboard uses both to choose
        /// its layout.
        /// </summary>
        static bool onLeaderboard = false;
        static bool onTop10 = false;

        /// <summary>
        /// The download handlers replace these lists rather than clearing them, so a list already
        /// handed out by GetLeaderboard keeps its rows after later downloads.
        /// </summary>
        static List<LeaderboardInfo> globalInfos = new List<LeaderboardInfo>();
        static List<LeaderboardInfo> localInfos = new List<LeaderboardInfo>();

        /// <summary>
        /// Battle mode whose board is looked up; Update maps RankedFFA and RankedTeam to board
        /// names.
        /// </summary>
        static BattleMode m_battleMode = BattleMode.RankedTeam;

        /// <summary>
        /// Handle of the found board, set by OnLeaderboardFind and used by every download and
        /// upload.
        /// </summary>
        SteamLeaderboard_t leaderboard;
        static int scoreToSend = int.MinValue;
        /// <summary>
        /// startJob and team are sent as the first two detail ints of an upload and come back as
        /// scoreSlot[0] and scoreSlot[1] in the downloads.
        /// </summary>
        public static int startJob = 0;
        public static int team = -1;

        /// <summary>
        /// Holds the first constructed instance; later instances do not replace it.
        /// </summary>
        static SteamScript m_instance;

        public static bool DownloadedLeaderboards
        {
            get
            {
                // && binds tighter than ||, so this is true when both downloads have finished, or
                // when the board lookup failed, in which case no download starts until
                // UpdateLeaderboard resets the lookup.
                return downloadingLeaderboardGlobal == SearchState.Found 
                    && downloadingLeaderboardLocal == SearchState.Found || findingLeaderboard == SearchState.NotFound;
            }
        }

        public static bool FoundLeaderboard
        {
            get
            {
                return(findingLeaderboard == SearchState.Found);
            }
        }

        public static bool FoundSubscriptions
        {
            get
            {
                return downloadingSubscriptions == SearchState.Found;
            }
        }

        /// <summary>
        /// Does nothing when Steam isn't running. Otherwise it opens the workshop page in the Steam
        /// overlay and shows a message whose acceptance exits the game, because subscriptions are
        /// read only by the query the constructor sends.
        /// </summary>
        public static void OpenWorkshop()
        {
            if (SteamAPI.IsSteamRunning())
            {
                SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/workshop/browse/?appid=STEAM_APP_ID&browsesort=trend&section=readytouseitems");
                MessageBoxScreen messageScreen = new MessageBoxScreen("Changes to workshop\nsubscriptions will not\ntake effect until the\ngame is restarted.", true);
                messageScreen.Accepted += messageScreen_Accepted;
                ScreenManager.AddScreen(messageScreen);
            }
        }

        static void messageScreen_Accepted(object sender, EventArgs e)
        {
            ScreenManager.Game.Exit();
        }


        /// <summary>
        /// Returns false with an empty list unless Steam is running, the board was found and the
        /// global download produced at least one row.
        /// </summary>
        public static bool GetLeaderboard(out List<LeaderboardInfo> outInfos)
        {
            outInfos = new List<LeaderboardInfo>();
            if (SteamAPI.IsSteamRunning() && FoundLeaderboard)
            {
                if (globalInfos.Count > 0)
                {
                    // onTop10 means the global list already holds the player's row; !onLeaderboard
                    // means there is no player row to add.
                    if (onTop10 || !onLeaderboard)
                    {
                        outInfos = globalInfos;
                    }
                    else
                    {
                        // Builds the top three, a null gap row, then up to six around-player rows.
                        // For a player ranked 50 with full neighbours, localInfos holds ranks 47
                        // to 53, and the result is ranks 1 to 3, null, then 47 to 52.
                        for (int i = 0; i < userCount; i++)
                        {
                            if (i < 3)
                            {
                                outInfos.Add(globalInfos[i]);
                            }
                            else if (i == 3)
                            {
                                // The null marks the gap between the top three and the player's
                                // neighbourhood, so readers of the list must allow for a null row.
                                outInfos.Add(null);
                            }
                            else if (i - 4 < localInfos.Count)
                            {
                                outInfos.Add(localInfos[i - 4]);
                            }
                        }
                    }
                    return true;
                }
            }
            outInfos = new List<LeaderboardInfo>();
            return false;
        }

        /// <summary>
        /// Without Steam initialized, the CallResult fields stay null and no workshop query is
        /// sent, so workshop folders are neither refreshed nor pruned.
        /// </summary>
        public SteamScript()
        {
            if (m_instance == null)
                m_instance = this;

            if (!GrandClassGame.SteamInitialized)
                return;
            m_query = CallResult<SteamUGCQueryCompleted_t>.Create(OnQueryCompleted);
            m_NumberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
            m_Leaderboard = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFind);
            m_LeaderboardUpload = CallResult<LeaderboardScoreUploaded_t>.Create(OnUploadLeaderboard);
            m_LeaderboardDownloadGlobal = CallResult<LeaderboardScoresDownloaded_t>.Create(OnDownloadLeaderboardGlobal);
            m_LeaderboardDownloadLocal = CallResult<LeaderboardScoresDownloaded_t>.Create(OnDownloadLeaderboardLocal);
            // Queries page 1 of the current user's subscribed, usable-in-game items for this app,
            // newest subscription first. The result arrives in OnQueryCompleted during a later
            // RunCallbacks.
            UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(),
                EUserUGCList.k_EUserUGCList_Subscribed, EUGCMatchingUGCType.k_EUGCMatchingUGCType_UsableInGame,
                 EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc, SteamUtils.GetAppID(),
                 SteamUtils.GetAppID(), 1);

            SteamAPICall_t hSteamAPICall = SteamUGC.SendQueryUGCRequest(handle);
            m_query.Set(hSteamAPICall);
            Console.WriteLine("Called GetSubscribed()");
        }

        /// <summary>
        /// Keeps a found board handle when the mode is unchanged, but forces a new lookup when none
        /// was found or the mode differs. Both downloads are always reset, so the next Update
        /// fetches fresh rows. A successful upload calls this too.
        /// </summary>
        public static void UpdateLeaderboard(BattleMode _battleMode)
        {
            if (!FoundLeaderboard || m_battleMode != _battleMode)
            {
                findingLeaderboard = SearchState.NotSearching;
            }
            downloadingLeaderboardGlobal = SearchState.NotSearching;
            downloadingLeaderboardLocal = SearchState.NotSearching;
            m_battleMode = _battleMode;
        }


        public void Update()
        {
            // Searching and NotFound fall to default and wait. Only NotSearching starts a lookup,
            // and only Found drives downloads and uploads.
            switch (findingLeaderboard)
            {
                case SearchState.NotSearching:
                    string leaderboardName = "";
                    switch (m_battleMode)
                    {
                        case BattleMode.RankedFFA:
                            leaderboardName = "ffa_hiscore";
                            break;
                        case BattleMode.RankedTeam:
                            leaderboardName = "tournament_hiscore";
                            break;
                        default:
                            break;
                    }
                    
                    SteamAPICall_t findLeaderboard = SteamUserStats.FindLeaderboard(leaderboardName);
                    m_Leaderboard.Set(findLeaderboard);
                    Console.WriteLine("Called OnLeaderboardFind()" + leaderboardName);
                    // The state is set to Searching at once, so later frames do not send the
                    // lookup again before OnLeaderboardFind runs.
                    findingLeaderboard = SearchState.Searching;
                    break;
                case SearchState.Found:
                    if (downloadingLeaderboardLocal == SearchState.NotSearching)
                    {
                        Console.WriteLine("Called OnDownloadLeaderboardLocal()");
                        // Asks for rows from three above to three below the player's rank, at most
                        // seven rows.
                        SteamAPICall_t downloadLeaderboardLocal = SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -3, 3);
                        m_LeaderboardDownloadLocal.Set(downloadLeaderboardLocal);
                        downloadingLeaderboardLocal = SearchState.Searching;
                    }
                    if (downloadingLeaderboardGlobal == SearchState.NotSearching)
                    {
                        Console.WriteLine("Called OnDownloadLeaderboardGlobal()");
                        // Global rows in the range 0 to userCount; OnDownloadLeaderboardGlobal
                        // reads at most userCount of them.
                        SteamAPICall_t downloadLeaderboardGlobal = SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 0, userCount);
                        m_LeaderboardDownloadGlobal.Set(downloadLeaderboardGlobal);
                        downloadingLeaderboardGlobal = SearchState.Searching;
                    }

                    // int.MinValue means no score is waiting. OnUploadLeaderboard clears both, so
                    // the next ranked game's score is sent too.
                    if (scoreToSend != int.MinValue && uploadingLeaderboard == SearchState.NotSearching)
                    {
                        Console.WriteLine("Called OnUploadLeaderboard()");
                        // KeepBest leaves the stored score in place when the new one is lower. The
                        // three detail ints carry startJob, team and a zero.
                        SteamAPICall_t uploadLeaderboard = SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, scoreToSend, new int[] { startJob, team, 0 }, 3);
                        m_LeaderboardUpload.Set(uploadLeaderboard);
                        uploadingLeaderboard = SearchState.Searching;
                    }
                    break;
                default:
                    break;
            }
            // F1 asks Steam for the current player count, which OnNumberOfCurrentPlayers only
            // logs.
            if (InputManager.IsKeyTriggered(Microsoft.Xna.Framework.Input.Keys.F1))
            {
                SteamAPICall_t hSteamAPICall = SteamUserStats.GetNumberOfCurrentPlayers();
                m_NumberOfCurrentPlayers.Set(hSteamAPICall);
                Console.WriteLine("Called GetNumberOfCurrentPlayers()");
            }
            
            // CallResult handlers run only inside this call, so every state change they make
            // happens during Update, after the state checks above.
            SteamAPI.RunCallbacks();
        }

        /// <summary>
        /// Unpacks one subscribed item into a folder named after its title under
        /// Content/Data/Workshop/ and marks that folder as kept in directories. Returns false, with
        /// nothing marked, when Steam reports the item not installed or the title resolves outside
        /// the workshop folder.
        /// </summary>
        private bool LoadWorkshopItem(SteamUGCDetails_t _UGCDetails, Dictionary<string, bool> directories)
        {
            ulong punSizeOnDisk;
            // Buffer length for the install path that Steam writes into folder.
            uint cchFolderSize = 1024 + 4;
            string folder;
            bool pbLegacyItem;
            if (!SteamUGC.GetItemInstallInfo(_UGCDetails.m_nPublishedFileId, out punSizeOnDisk, out folder, cchFolderSize, out pbLegacyItem))
            {
                Console.WriteLine("Not installed");
                return false;
            }
            Console.WriteLine(string.Format("IsInstalled: {0}\tSizeOnDisk: {1}\tFolder: {2}\tLegacyItem? {3}", true, punSizeOnDisk, folder, pbLegacyItem));

            string directoryName = "Content/Data/Workshop/" + _UGCDetails.m_rgchTitle;
            // The title comes from Steam, so a title such as ../Saves would resolve outside the
            // workshop folder; IsInsideFolder rejects it.
            if (!IsInsideFolder("Content/Data/Workshop/", directoryName))
            {
                Console.WriteLine("Invalid item folder: " + _UGCDetails.m_rgchTitle);
                return false;
            }

            // A non-legacy item is installed as a folder, whose files are copied as a zip's are;
            // a legacy item's installed path is a single zip file.
            if (Directory.Exists(folder))
            {
                if (directories.ContainsKey(directoryName))
                    directories[directoryName] = true;
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(directoryName);
                // Every file under the install folder, at any depth, is copied flat into
                // directoryName, overwriting any file of the same name.
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    File.Copy(file, directoryName + "/" + Path.GetFileName(file), true);
                return true;
            }
            // Entries are unpacked flat as well, because Path.GetFileName drops each entry's
            // folder part.
            using (var zipStream = new ZipInputStream(File.OpenRead(folder)))
            {

                ZipEntry theEntry;
                while ((theEntry = zipStream.GetNextEntry()) != null)
                {
                    Console.WriteLine(theEntry.Name);
                    // A directory entry's name ends in a separator, so its file name is empty and
                    // the check below skips it.
                    string fileName = Path.GetFileName(theEntry.Name);

                    //Create Directory
                    if (directories.ContainsKey(directoryName))
                        directories[directoryName] = true;
                    else
                        Directory.CreateDirectory(directoryName);

                    // create file
                    if (fileName != String.Empty)
                    {
                        using (FileStream streamWriter = File.Create(directoryName + "/" + fileName))
                        {
                            int size = 2048;
                            byte[] data = new byte[2048];
                            // Read returns 0 at the end of the current entry, not of the whole
                            // archive, and that ends the copy of this file.
                            while (true)
                            {
                                size = zipStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Compares both paths fully resolved, each ending in exactly one separator, ignoring case.
        /// The added separator stops a sibling such as Content/Data/WorkshopX from passing, and
        /// '..' segments are resolved before the comparison.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private GCMFile LoadWorkshopItemFromFile(string directory)
        {
            // Opens the path as a single file and parses it as a GCMFile; the stream is disposed
            // once parsing ends.
            using (FileStream fs = File.OpenRead(directory))
            {
                return new GCMFile(fs);
            }
        }

        /// <summary>
        /// Marks every existing workshop folder as unused; each subscribed item that loads marks
        /// its folder as used, and folders left unmarked are deleted with their contents. An item
        /// that is not installed or fails the folder check therefore loses its folder. On a failed
        /// query nothing is deleted, but the handle is still released and workshop jobs and effects
        /// still load from what is on disk.
        /// </summary>
        private void OnQueryCompleted(SteamUGCQueryCompleted_t pCallBack, bool bIOFailure)
        {
            if (bIOFailure || pCallBack.m_eResult != EResult.k_EResultOK)
                Console.WriteLine("There was an error querying the UGC.");
            else
            {
                Dictionary<string, bool> directories = new Dictionary<string, bool>();
                foreach (string directory in Directory.GetDirectories("Content/Data/Workshop/"))
                {
                    directories.Add(directory, false);
                }

                Console.WriteLine(string.Format("UGC Result: {0}\nSubscribed items: {1}", pCallBack.m_eResult, pCallBack.m_unTotalMatchingResults));
     
                    // Items whose details can't be read are skipped; their folders stay unmarked
                    // and are deleted below.
                    for (uint i = 0; i < pCallBack.m_unTotalMatchingResults; i++)
                    {
                        SteamUGCDetails_t UGCDetails;
                        if (SteamUGC.GetQueryUGCResult(pCallBack.m_handle, i, out UGCDetails))
                        {
                            LoadWorkshopItem(UGCDetails, directories);
                        }
                    }
                    foreach (KeyValuePair<string, bool> pair in directories)
                    {
                        if (!pair.Value)
                            Directory.Delete(pair.Key, true);
                    }
                }
            // The query handle is released whether or not the query succeeded.
            SteamUGC.ReleaseQueryUGCRequest(pCallBack.m_handle);
            JobManager.LoadWorkshopJobs();
            EffectManager.LoadWorkshopEffects();
        }
        /// <summary>
        /// Only logs the count; no state depends on it.
        /// </summary>
        private void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t pCallback, bool bIOFailure)
        {
            if (pCallback.m_bSuccess != 1 || bIOFailure)
            {
                Console.WriteLine("There was an error retrieving the NumberOfCurrentPlayers.");
                return;
            }
            Console.WriteLine("The number of players playing your game: " + pCallback.m_cPlayers);
        }

        /// <summary>
        /// A failed lookup is left at NotFound, which makes DownloadedLeaderboards true and stops
        /// Update until UpdateLeaderboard resets it.
        /// </summary>
        private void OnLeaderboardFind(LeaderboardFindResult_t pCallback, bool bIOFailure)
        {
            if (pCallback.m_bLeaderboardFound != 1 || bIOFailure)
            {
                findingLeaderboard = SearchState.NotFound;
                Console.WriteLine("There was an error retrieving the leaderboard.");
                return;
            }

            findingLeaderboard = SearchState.Found;
            Console.WriteLine("Leaderboard: " + pCallback.m_hSteamLeaderboard);
            leaderboard = pCallback.m_hSteamLeaderboard;

        }
        /// <summary>
        /// Clears the queued score and the upload state before checking success, so a failed upload
        /// is not retried. A success calls UpdateLeaderboard so both lists are downloaded again
        /// with the new score.
        /// </summary>
        private void OnUploadLeaderboard(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
        {
            uploadingLeaderboard = SearchState.NotSearching;
            scoreToSend = int.MinValue;
            if (pCallback.m_bSuccess != 1 || bIOFailure)
            {
                Console.WriteLine("There was an error uploading score.");
                return;
            }
            Console.WriteLine("Successfully uploaded score of " + pCallback.m_nScore);
            UpdateLeaderboard(m_battleMode);
        }

        /// <summary>
        /// Only an IO failure counts as failure. Rows are read until Steam has no more or userCount
        /// rows are read. The player's row is found by persona name, and a rank of 10 or better
        /// sets onTop10 and stops reading. For example, a player ranked 8 gets rows 5 to 11, and
        /// reading ends at index 3.
        /// </summary>
        private void OnDownloadLeaderboardLocal(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
        {
            if (bIOFailure)
            {
                downloadingLeaderboardLocal = SearchState.NotFound;
                Console.WriteLine("There was an error downloaded score.");
                return;
            }
            downloadingLeaderboardLocal = SearchState.Found;
            Console.WriteLine("Successfully downloaded score.");

            SteamLeaderboardEntries_t entries = pCallback.m_hSteamLeaderboardEntries;


            // Flags and list are reset before reading, so a download with no rows leaves
            // onLeaderboard false.
            onTop10 = false;
            onLeaderboard = false;
            localInfos = new List<LeaderboardInfo>();
            string name = SteamFriends.GetPersonaName();
            for (int i = 0; i < userCount; i++)
            {
                LeaderboardEntry_t entry;
                int[] scoreSlot = new int[3];
                if (SteamUserStats.GetDownloadedLeaderboardEntry(entries, i, out entry, scoreSlot, 3))
                {
                    Console.WriteLine("details: " + entry.m_cDetails);
                    Console.WriteLine("details: " + scoreSlot[0]);
                    string entryName = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
                    Console.WriteLine("#" + entry.m_nGlobalRank + " " +
                                      SteamFriends.GetFriendPersonaName(entry.m_steamIDUser) + " with " +
                                      entry.m_nScore + " score as the " + scoreSlot[0] + " on team " + PlayerManager.GetTeamName(scoreSlot[1]));
                    localInfos.Add(new LeaderboardInfo(entry.m_nGlobalRank, SteamFriends.GetFriendPersonaName(entry.m_steamIDUser), 
                                                        entry.m_nScore, scoreSlot[0], scoreSlot[1]));
                    onLeaderboard = true;
                    if (entryName == name && entry.m_nGlobalRank <= userCount)
                    {
                        onTop10 = true;
                        return;
                    }
                }
                else
                {
                    Console.WriteLine("End of list");
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the global list with up to userCount rows, stopping at the first index Steam
        /// can't return. Only an IO failure marks it NotFound.
        /// </summary>
        private void OnDownloadLeaderboardGlobal(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
        {
            if (bIOFailure)
            {
                downloadingLeaderboardGlobal = SearchState.NotFound;
                Console.WriteLine("There was an error downloaded score.");
                return;
            }
            downloadingLeaderboardGlobal = SearchState.Found;
            Console.WriteLine("Successfully downloaded score.");

            SteamLeaderboardEntries_t entries = pCallback.m_hSteamLeaderboardEntries;

            globalInfos = new List<LeaderboardInfo>();
            for (int i = 0; i < userCount; i++)
            {
                LeaderboardEntry_t entry;
                int[] scoreSlot = new int[3];
                if (SteamUserStats.GetDownloadedLeaderboardEntry(entries, i, out entry, scoreSlot, 3))
                {
                    Console.WriteLine("#" + entry.m_nGlobalRank + " " + SteamFriends.GetFriendPersonaName(entry.m_steamIDUser) + " with " +
                                      entry.m_nScore + " score as the " + scoreSlot[0] + " on team " + PlayerManager.GetTeamName(scoreSlot[1]));
                    globalInfos.Add(new LeaderboardInfo(entry.m_nGlobalRank, SteamFriends.GetFriendPersonaName(entry.m_steamIDUser),
                                                        entry.m_nScore, scoreSlot[0], scoreSlot[1]));
                }
                else
                {
                    Console.WriteLine("End of list");
                    return;
                }
            }
        }

        /// <summary>
        /// Queues the endgame score. Update sends it once the board is found and no upload is in
        /// flight.
        /// </summary>
        public static void SendScore()
        {
            scoreToSend = Scoring.GetScoreInt(ScoringType.endgame);
        }

    }

    /// <summary>
    /// One leaderboard row as shown to the player.
    /// </summary>
    public class LeaderboardInfo
    {
        public int Rank;
        public string Name;
        public int Score; 
        public int StartJob;
        public int Team;

        public LeaderboardInfo(int rank, string name, int score, int startJob, int team)
        {
            Rank = rank;
            Name = name;
            Score = score;
            // Names longer than 18 characters are cut to 16 plus '..', so a 20-character name
            // shows as 18. Names of 17 or 18 characters are kept whole.
            if (Name.Length > 18)
            {
                Name = name.Substring(0, 16);
                Name += "..";
            }
            StartJob = startJob;
            Team = team;
        }

        /// <summary>
        /// Pads scores from -9 to 99 to three characters: 5 gets two spaces ('  5'), 42 and -3 get
        /// one (' 42', ' -3'), and 150 gets none. Three spaces then separate the score from the
        /// name.
        /// </summary>
        public override string ToString()
        {
            string strScore = "";
            if (Score < 100 && Score >= -9)
                strScore += " ";

            if (Score < 10 && Score >= 0)
                strScore += " ";

            strScore += Score + "   ";

            // A one-digit rank gets an extra space, so '7. ' and '12.' take the same width.
            if (Rank < 10)
                return Rank + ". " + strScore + Name;
            else
                return Rank + "." + strScore + Name;
        }

    }
}
