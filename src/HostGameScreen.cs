/*
 * Looks for public Steam lobbies and creates one when none exist, reporting progress in an
 * on-screen text block. The constructor starts a lobby-list request, and Update polls the single
 * shared handle in request each frame until Steam marks it complete. A completed list with entries
 * prints each lobby's data and stops polling. An empty list starts a lobby creation on the same
 * handle, and when that completes the list is requested again. A failed call closes the screen.
 * Lobby only wraps a CSteamID.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Grand_Class_Melee
{
    class HostGameScreen : MenuScreen
    {
        private SteamAPICall_t request;
        private TextObject text;
        /// <summary>
        /// Set once a lobby creation has been requested, so a later empty result asks for the list
        /// again instead of creating a second lobby.
        /// </summary>
        private bool completed;
        public HostGameScreen()
            : base("Host Game", true)
        {
            FindLobbies();
            AddObject(text = new TextObject("Requesting lobbies", new Vector2(100, 200), Justified.left, 0.2f));
            text.Visible = true;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            bool failed = false;
            // Until Steam reports completion nothing changes and the screen just draws its text;
            // failed is only read once the call has completed.
            if (IsAPICallCompleted(out failed))
            {
                if (!failed)
                {
                    CSteamID[] lobbyList = GetLobbyList;
                    // Text is appended, never replaced, so each completed request adds another
                    // "Total Lobbies" line, the lobby creation included.
                    text.Text += "\nTotal Lobbies: " + lobbyList.Length;

                    if (lobbyList.Length <= 0)
                    {
                        if (!completed)
                        {
                            completed = true;
                            text.Text += "\nNo lobbies found... creating lobby...";
                            // Creates a public lobby with 4 as its member limit. The new call
                            // handle replaces the list handle, so the next completion Update sees
                            // is the creation.
                            request = SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, 4);
                        }
                        else
                        {
                            // Reached once the creation call has completed: the count read from it
                            // is zero, so the list is fetched again, and this branch repeats for
                            // as long as each list comes back empty.
                            FindLobbies();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < lobbyList.Length; ++i)
                        {
                            text.Text += "\n" +SteamMatchmaking.GetLobbyData(lobbyList[i], "");
                        }
                        // The list is shown once; a cleared handle is never completed.
                        request = new SteamAPICall_t();
                    }
                }
                else
                {
                    // Any failed call, whether the list request or the creation, closes the
                    // screen.
                    ExitScreen();
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public void FindLobbies()
        {
            request = SteamMatchmaking.RequestLobbyList();
        }

        public bool IsAPICallCompleted(out bool failed)
        {
            return SteamUtils.IsAPICallCompleted(request, out failed);
        }


        public CSteamID[] GetLobbyList
        {
            get
            {
                // The count comes from the completed request's result; any other call, such as
                // the lobby creation, leaves it at zero.
                LobbyMatchList_t lobbyList = default(LobbyMatchList_t);
                bool failed;
                // Steam copies the raw result into an unmanaged buffer of the struct's marshalled
                // size, which is then converted back into a managed struct.
                int size = Marshal.SizeOf(typeof(LobbyMatchList_t));
                IntPtr callResult = Marshal.AllocHGlobal(size);
                if (SteamUtils.GetAPICallResult(request, callResult, size, LobbyMatchList_t.k_iCallback, out failed))
                    lobbyList = (LobbyMatchList_t)Marshal.PtrToStructure(callResult, typeof(LobbyMatchList_t));
                // The buffer is freed before the IDs are read; only the match count is taken from
                // it, and the IDs come from GetLobbyByIndex.
                Marshal.FreeHGlobal(callResult);
                CSteamID[] result = new CSteamID[lobbyList.m_nLobbiesMatching];
                if (lobbyList.m_nLobbiesMatching > 0)
                {
                    // Example: 3 matching lobbies give an array of three IDs read at indices 0, 1
                    // and 2.
                    for (int i = 0; i < lobbyList.m_nLobbiesMatching; ++i)
                    {
                        result[i] = SteamMatchmaking.GetLobbyByIndex(i);
                    }
                }
                return result;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
        }
    }

    class Lobby
    {
        /// <summary>
        /// Only the constructor or derived classes can change the ID.
        /// </summary>
        public CSteamID LobbyID { get; protected set; }
        public Lobby(CSteamID lobbyID)
        {
            LobbyID = lobbyID;
        }
    }

}
