using System.Collections.Generic;
using UnityEngine;
using System;
using Prime31;
using UnityEngine.SocialPlatforms;
using Dismount;

public class GPGS : MonoBehaviour
{
    private static Action<bool, bool> s_loginEvent = null;
    private static string s_pendingShowLeaderboard = string.Empty;
    private static bool s_pendingShowAchievements = false;

    private static string s_fetchId = string.Empty;
    private static bool s_fetchFriends = false;
    private static bool s_fetchPending = false;

    private static string s_submitId = string.Empty;
    private static int s_submitScore = 0;
    private static bool s_submitPending = false;

    private static string s_getScoreId = string.Empty;
    private static bool s_getScorePending = false;
    private static Action<string, long> s_completeAction = null;

    private static List<GPGAchievementMetadata> s_metadata = null;

    private static List<string> s_pendingUnlockedAchievements = new List<string>(0);
    private static Dictionary<string, int> s_pendingIncrementAchievements = new Dictionary<string, int>(0);

    protected void Awake()
    {
        // Listen to all events for illustration purposes
        GPGManager.authenticationSucceededEvent += authSucceededEvent;
        GPGManager.authenticationFailedEvent += authFailedEvent;
        GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
        GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
        GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
        GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
        GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
        GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceeded;
        GPGManager.unlockAchievementFailedEvent += unlockAchievementFailed;
        GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceeded;
        GPGManager.incrementAchievementFailedEvent += incrementAchievementFailed;
    }

    private void alertOK(string t)
    {
        if (t.Contains("OK"))
        {
            Application.OpenURL("market://details?id=com.google.android.play.games");
            alertCancelled();
            Input.ResetInputAxes();
        }
        else
        {
            SetAutoLogIn(false);
            alertCancelled();
        }
    }

    private void alertCancelled()
    {
        if (s_loginEvent != null)
        {
            s_loginEvent(false, IsAutoLogInEnabled());
            s_loginEvent = null;
        }

        EtceteraAndroidManager.alertButtonClickedEvent -= alertOK;
        EtceteraAndroidManager.alertCancelledEvent -= alertCancelled;
    }

    public static bool IsAutoLogInEnabled()
    {
        return Prefs.GetInt("GPGS autologin", -1) != 0;
    }

    public static bool IsAutoLogInDefined()
    {
        return Prefs.GetInt("GPGS autologin", -1) != -1;
    }

    public static void SetAutoLogIn(bool t)
    {
        Prefs.SetInt("GPGS autologin", t ? 1 : 0);
        Prefs.Save();
    }

    static public bool IsGooglePlayConnected()
    {
        bool isConnected = false;

        #if UNITY_ANDROID
        using (var unityClass = new AndroidJavaClass("com.norvemex.obtevel.Prime31UnityPlayerNativeActivity"))
        {
            using (var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                isConnected = unityActivity.Call<bool>("isGooglePlayConnected");
            }
        }
        #endif
        
        Debug.Log("IsGooglePlayConnected(): " + isConnected);
        
        return isConnected;
    }

    public static bool IsLoggedIn()
    {
        return PlayGameServices.isSignedIn();
    }

    public static void LogOut()
    {
        PlayGameServices.signOut();
    }

    public static void Fetch(string leaderboardId, bool friends)
    {
        s_fetchId = leaderboardId;
        s_fetchFriends = friends;
        s_fetchPending = true;
        UpdateGPGS();
    }

    public static void Submit(string leaderboardId, int score)
    {
        s_submitId = leaderboardId;
        s_submitScore = score;
        s_submitPending = true;
        UpdateGPGS();
    }

    public static void GetPlayerScore(string id, Action<string, long> completeAction)
    {
        s_getScoreId = id;
        s_completeAction = completeAction;
        s_getScorePending = true;
        UpdateGPGS();
    }

    public static void FetchAchievementMetadata()
    {
        s_metadata = PlayGameServices.getAllAchievementMetadata();
    }

    public static int GetAchievementProgress(string id)
    {
        var gpgsID = Dismount.Achievements.achievementsGPGS[id];
        if (gpgsID != null && s_metadata != null)
        {
            var result = s_metadata.Find(f => f.achievementId.Equals(gpgsID));
            if (result != null)
                return result.completedSteps;
        }
        return -1;
    }

    private void unlockAchievementFailed(string id, string error)
    {
    }

    private void unlockAchievementSucceeded(string id, bool success)
    {
    }

    private void incrementAchievementFailed(string id, string error)
    {
    }

    private void incrementAchievementSucceeded(string id, bool success)
    {
    }

    private static void UnlockAchievements()
    {
        s_pendingUnlockedAchievements.ForEach(delegate (string s)
        {
            PlayGameServices.unlockAchievement(s, true);
        }); 
        s_pendingUnlockedAchievements.Clear();
    }

    public static void UnlockAchievement(string id)
    {
        var gpgsID = Dismount.Achievements.achievementsGPGS[id];
        if (gpgsID != null && !gpgsID.Equals(string.Empty))
        {
            s_pendingUnlockedAchievements.Add(gpgsID);
        }
        UpdateGPGS();
    }

    private static void IncrementAchievements()
    {
        foreach(KeyValuePair<string, int> pair in s_pendingIncrementAchievements)
        {
            PlayGameServices.incrementAchievement(pair.Key, pair.Value);
        }
        s_pendingIncrementAchievements.Clear();
    }

    public static void IncrementAchievement (string id, int amount)
    {
        var gpgsID = Dismount.Achievements.achievementsGPGS[id];
        if (gpgsID != null && !gpgsID.Equals(string.Empty))
        {
            int numToIncrement;
            if (s_pendingIncrementAchievements.TryGetValue(gpgsID, out numToIncrement))
                amount += numToIncrement;
            s_pendingIncrementAchievements[gpgsID] = amount;
        }
        UpdateGPGS();
    }

    public static void LogIn(Action<bool, bool> loginEvent)
    {
        s_loginEvent = loginEvent;

        if (!PlayGameServices.isSignedIn())
        {
            PlayGameServices.authenticate();
        }
        else
        {
            s_loginEvent(true, IsAutoLogInEnabled());
        }
    }

    public static void ShowAchievements()
    {
        s_pendingShowAchievements = true;
        UpdateGPGS();
    }

    public static void ShowLeaderboard(string id)
    {
        s_pendingShowLeaderboard = id;
        UpdateGPGS();
    }

    private void licenseCheckFailedEvent()
    {
    }

    private void authSucceededEvent(string msg)
    {
        if (!IsAutoLogInDefined()) SetAutoLogIn(true);

        if (s_loginEvent != null)
        {
            s_loginEvent(true, IsAutoLogInEnabled());
        }
        UpdateGPGS();
    }

    private void authFailedEvent(string msg)
    {
        if (!IsAutoLogInDefined()) SetAutoLogIn(false);

        if (msg != null && msg.Contains("SERVICE_VERSION_UPDATE_REQUIRED") && s_loginEvent != null)
        {
            EtceteraAndroidManager.alertButtonClickedEvent += alertOK;
            EtceteraAndroidManager.alertCancelledEvent += alertCancelled;
            DismountGame.uiManager.ShowDialog("Update required!\nDownload new version of Google Play Games?", "OK", "Cancel", (s) => {
                if (s)
                    alertOK("OK");
                else
                    alertCancelled();
            }, 0f, true);
        }
        else if (s_loginEvent != null)
        {
            s_loginEvent(false, IsAutoLogInEnabled());
        }
    }

    private void submitScoreFailedEvent(string id, string error)
    {
    }

    private void submitScoreSucceededEvent(string id, Dictionary<string, object> scoreReport)
    {
    }

    private void loadScoresFailedEvent(string id, string error)
    {
    }

    private void loadScoresSucceededEvent(List<GPGScore> scores)
    {
        GPGPlayerInfo pi = PlayGameServices.getLocalPlayerInfo();
        string player_id = pi != null ? pi.playerId : string.Empty;
        int player_index = -1;

        GPGScore score = scores.Find(f => f.leaderboardId.Equals(s_getScoreId) && f.playerId.Equals(player_id));
        if (s_completeAction != null && score != null && score.leaderboardId.Equals(s_getScoreId))
        {
            s_completeAction(score.leaderboardId, score.value);
        }

        scores = scores.FindAll(f => f.leaderboardId.Equals(s_fetchId));
        if (scores.Count == 0)
            return;
        int index = 0;

        List<Dismount.Leaderboards.LeaderboardEntry> entries = scores.ConvertAll(input => {
            Dismount.Leaderboards.LeaderboardEntry entry = new Dismount.Leaderboards.LeaderboardEntry();
            entry.name = input.displayName;
            entry.rank = (int)input.rank;
            entry.score = (int)input.value;
            if (input.playerId.Equals(player_id))
                player_index = index;
            index++;
            return entry;
        });

        DismountGame.uiManager.PopulateLeaderboard(entries, player_index);
    }

    private static void UpdateGPGS()
    {
        if (PlayGameServices.isSignedIn())
        {
            if (s_pendingShowAchievements)
            {
                PlayGameServices.showAchievements();
                s_pendingShowAchievements = false;
            }

            if (!s_pendingShowLeaderboard.Equals(string.Empty))
            {
                PlayGameServices.showLeaderboard(s_pendingShowLeaderboard);
                s_pendingShowLeaderboard = string.Empty;
            }

            UnlockAchievements();
            IncrementAchievements();
            if (s_submitPending)
            {
                // Regular score
                PlayGameServices.submitScore(s_submitId, s_submitScore, string.Empty);

                s_submitPending = false;
            }

            if (s_fetchPending)
            {
                PlayGameServices.loadScoresForLeaderboard(s_fetchId, GPGLeaderboardTimeScope.AllTime, s_fetchFriends, false);
                s_fetchPending = false;
                if (s_getScorePending && s_fetchId.Equals(s_getScoreId))
                    s_getScorePending = false;
            }

            if (s_getScorePending)
            {
                PlayGameServices.loadScoresForLeaderboard(s_getScoreId, GPGLeaderboardTimeScope.AllTime, true, false);
                s_getScorePending = false;
            }
        }
        
    }
}
