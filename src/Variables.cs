using System.Drawing;

namespace ZalleDor
{
    public static class Variables
    {
        public static bool FillFieldsWhenTabbingFromCall = false;
        public static string currentBand = "160";
        public static string currentMode = "CW";
        public static Color ActiveTextBoxBackColor = Color.LightYellow;
        public static Color TextBoxBackColor = SystemColors.Window;
        // 0 off, 1 the call field only, 2 every field that has a .wav file of its name.
        public static int VoiceNavigationEnabled = 0;
        // "3.4" marks a registered copy; anything else is unregistered.
        public static string userPasswordStatus = "";
        public static string userCallsign = "";
    }

    public static class RigInterface
    {
        // This program has no rig control code, so the rig is never polled.
        public static bool PollingRig = false;
    }

    public static class NetworkLogging
    {
        public static bool TCPNetworkLogging = false;
        public static bool TCPNetworkClient = false;
    }

    public static class NetworkBandAndChat
    {
        public static string ServerName = "";
    }
}
