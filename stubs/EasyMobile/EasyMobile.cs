// Replacement for the EasyMobile plugin (EasyMobile): the scripts only import the namespace; a plain stand-in with no sign-in and recorded shares.
using UnityEngine;

namespace EasyMobile
{
    // Game services: the player is never signed in, so nothing is reported.
    public static class GameServices
    {
        public static bool IsInitialized() => false;

        public static void ReportScore(long score, string leaderboardName) =>
            Host.mobileLog.Add("report score " + score + " to " + leaderboardName + " dropped (not signed in)");
    }

    public static class Sharing
    {
        // Records the share (file name and message); no sharing sheet exists here.
        public static void ShareScreenshot(string filename, string message) =>
            Host.mobileLog.Add("share screenshot " + filename + ": " + message);
    }
}
