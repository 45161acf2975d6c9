namespace MuLauncher
{
    /// <summary>
    /// Launcher addresses and channels. The .example hosts are placeholders for the real servers;
    /// %s is replaced by the channel id.
    /// </summary>
    static class Define
    {
        public const string url_mod = "http://launcher.example/mod/%s.json";
        public const string url_mod_planB = "http://launcher-b.example/mod/%s.json";
        public const string sdk_url = "http://sdk.example/";
        public const string sdk_url_planB = "http://sdk-b.example/";

        public static string[] channelId = { "1" };
        public const int SDK_ID = 0;
    }
}
