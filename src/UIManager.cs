/*
 * Keeps at most one pending dialog and one leaderboard, set by ShowDialog and PopulateLeaderboard,
 * and draws them on every OnGUI pass. The dialog appears once Time.time reaches its start time and
 * stays until a button is clicked. While a modal dialog is showing, the leaderboard is not drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dismount
{
    // The game's screen, drawn with the engine's immediate-mode GUI: a dialog and a leaderboard.
    public class UIManager : MonoBehaviour
    {
        private string dialogText;
        private string okText;
        private string cancelText;
        /// <summary>
        /// A non-null onClose is what marks a dialog as pending, so a dialog given a null callback
        /// never appears.
        /// </summary>
        private Action<bool> onClose;
        private float dialogTime;
        private bool modal;

        private List<Leaderboards.LeaderboardEntry> leaderboard;
        private int playerIndex = -1;

        // The dialog appears delay seconds from now; either button closes it.
        public void ShowDialog(string text, string okText, string cancelText, Action<bool> onClose, float delay, bool modal)
        {
            dialogText = text;
            this.okText = okText;
            this.cancelText = cancelText;
            this.onClose = onClose;
            // This stores an absolute time: with Time.time at 10 and a delay of 2, the dialog
            // appears from 12 on. A later call replaces a pending dialog, and the old callback is
            // never run.
            dialogTime = Time.time + delay;
            this.modal = modal;
        }

        // playerIndex: the player's row, -1 when the player is not on it.
        public void PopulateLeaderboard(List<Leaderboards.LeaderboardEntry> entries, int playerIndex)
        {
            leaderboard = entries;
            this.playerIndex = playerIndex;
        }

        private void OnGUI()
        {
            if (onClose != null && Time.time >= dialogTime)
            {
                GUILayout.Label(dialogText);
                bool ok = GUILayout.Button(okText);
                bool cancel = GUILayout.Button(cancelText);
                if (ok || cancel)
                {
                    Action<bool> close = onClose;
                    // The callback is cleared before it runs, so a ShowDialog made inside it stays
                    // pending and is not wiped out afterwards.
                    onClose = null;
                    close(ok);
                }
                // This also holds on the pass where a button closed the dialog, so the leaderboard
                // comes back one pass later.
                if (modal)
                {
                    return;
                }
            }

            if (leaderboard != null)
            {
                GUILayout.Label("Leaderboard");
                for (int i = 0; i < leaderboard.Count; i++)
                {
                    Leaderboards.LeaderboardEntry e = leaderboard[i];
                    // playerIndex is matched against the list position, not against e.rank, and -1
                    // matches no row.
                    GUILayout.Label(e.rank + ". " + e.name + " " + e.score + (i == playerIndex ? "  <- you" : ""));
                }
            }
        }
    }
}
