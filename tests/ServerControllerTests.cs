/*
 * Exercises ServerController's lookups without network access by filling its fields directly.
 * Loaded deserialises a two-game model list and fixes the resource suffix to "?r=9". In that list,
 * game 2 has every address and game 5 lacks images, notice and realName. The tests then check
 * per-game URLs and paths, plan B switching on retries, local download and update checks, role
 * lookups, real-name gating, and custom addresses from the server list.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MuLauncher.Tests
{
    public class ServerControllerTests
    {
        /// <summary>
        /// In the tests below, game 2 resolves to the folder Mu2 and the executable mugame.exe. Its
        /// notice address comes from the key noticeRUL.
        /// </summary>
        const string Models = @"{""refer"":""2"",""modData"":[
            {""id"":""2"",""name"":""1.0"",""gameName"":""mugame"",""srvlist"":""http://list.example/srv_%s.json"",
             ""winURL"":""http://down.example/"",""imageURL2"":""http://img.example/a.png"",""noticeRUL"":""http://img.example/n.html"",
             ""realName"":""1"",""openday"":3},
            {""id"":""5"",""gameName"":""other"",""winURL"":""http://down.example/"",""imageURL2"":""""}]}";

        static ServerController Loaded()
        {
            ServerController server = new ServerController();
            server._modelList = JsonConvert.DeserializeObject<ModelList>(Models);
            server._modResVer = "?r=9";
            return server;
        }

        [Fact]
        public void GameAddressesComeFromTheModelList()
        {
            ServerController server = Loaded();

            // The %s in srvlist comes back as 1. Image and notice addresses gain "?v=" plus
            // digits, while an empty imageURL2 stays empty instead of getting the suffix.
            Assert.Equal("http://list.example/srv_1.json", server.GetServerListURL("2"));
            Assert.Matches(@"^http://img\.example/a\.png\?v=\d+$", server.GetImageURL("2"));
            Assert.Matches(@"^http://img\.example/n\.html\?v=\d+$", server.GetNoticeURL("2"));
            Assert.Equal("", server.GetImageURL("5"));
            Assert.Equal("", server.GetNoticeURL("5"));
            Assert.Equal("http://down.example/Mu2_version.txt?r=9", server.GetGameVersionUrl("2"));
            Assert.Equal("http://down.example/Mu2.zip?r=9", server.GetGameUrl("2"));
            Assert.Equal("http://down.example/Mu2_patch.zip?r=9", server.GetUpdateUrl("2"));
            // The patch downloads to a .tmp file in the launcher directory, not inside the game
            // folder.
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mu2_patch.zip.tmp"), server.GetUpdatePath("2"));
            Assert.Equal(3, server.GetOpenDay("2"));

            // An unknown id gives empty strings for the list and image addresses, null for the
            // download addresses and -1 for the open day. A controller with no model list finds no
            // game at all.
            Assert.Equal("", server.GetServerListURL("9"));
            Assert.Equal("", server.GetImageURL("9"));
            Assert.Null(server.GetGameVersionUrl("9"));
            Assert.Null(server.GetGameUrl("9"));
            Assert.Null(server.GetUpdateUrl("9"));
            Assert.Equal(-1, server.GetOpenDay("9"));
            Assert.Null(new ServerController().GetModelDataByGame("2"));
        }

        [Fact]
        public void OddRetriesSwitchToPlanB()
        {
            ServerController server = new ServerController();
            string modUrl = server.GetModelURL();
            string sdkUrl = server.GetSdkURL();
            Assert.Equal(Define.url_mod.Replace("%s", "1"), modUrl);

            // Odd retry counts pick the plan B mod and SDK addresses, and even counts return to
            // the main ones, so retries alternate between the two.
            server._retryModTims = 1;
            Assert.Equal(Define.url_mod_planB.Replace("%s", "1"), server.GetModelURL());
            Assert.Equal(Define.sdk_url_planB, server.GetSdkURL());

            server._retryModTims = 2;
            Assert.Equal(modUrl, server.GetModelURL());
            Assert.Equal(sdkUrl, server.GetSdkURL());
        }

        [Fact]
        public void DownloadAndUpdateFollowTheLocalFiles()
        {
            ServerController server = Loaded();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mu2");
            string versionFile = Utils.getGameVersionPath("2");
            Directory.CreateDirectory(folder);
            try
            {
                // With the folder present but no executable, the game needs downloading. With no
                // version file, it needs an update.
                Assert.True(server.CheckGameDownload("2"));
                Assert.True(server.CheckGameUpdate("2"));

                File.WriteAllText(Path.Combine(folder, "mugame.exe"), "");
                Assert.False(server.CheckGameDownload("2"));
                Assert.True(server.CheckGameUpdate("2"));

                // With a local version file and no remote version set, no update is reported.
                File.WriteAllText(versionFile, "1.2.9");
                Assert.False(server.CheckGameUpdate("2"));
                // Parts compare as numbers: 10 beats 9 at the third place, even though "1.2.10"
                // sorts below "1.2.9" as text.
                server._gameVersion = new GameVersion { version = "1.2.10" };
                Assert.True(server.CheckGameUpdate("2"));
                // With _localGameVersion also at 1.2.9, the remote 1.2.10 still counts as newer.
                server._localGameVersion = new GameVersion { version = "1.2.9" };
                Assert.True(server.CheckGameUpdate("2"));
                // A trailing .0 counts as equal, and 1.1.12 loses at the second place (1 < 2), so
                // neither triggers an update.
                server._gameVersion.version = "1.2.9.0";
                Assert.False(server.CheckGameUpdate("2"));
                server._gameVersion.version = "1.1.12";
                Assert.False(server.CheckGameUpdate("2"));
            }
            finally
            {
                // The version file lives beside the folder rather than inside it, so it has to be
                // deleted separately.
                Directory.Delete(folder, true);
                File.Delete(versionFile);
            }
        }

        [Fact]
        public void RolesAreFoundByServerId()
        {
            ServerController server = new ServerController();
            Assert.False(server.IsHaveRole());
            Assert.False(server.IsRealHaveRole());
            Assert.False(server.ServerHaveRealRole("101"));

            // Server ids must match exactly: "101" is found but "10" is not.
            server._roleServerList.Add("101");
            Assert.True(server.IsHaveRole());
            Assert.True(server.ServerHaveRole("101"));
            Assert.False(server.ServerHaveRole("10"));

            // Real roles are read from the object's values. "0" counts as no role and "2" for 102
            // counts as one, while an id absent from the object gives false.
            server._realRoleServerList = JArray.Parse(@"[{""101"":""0"",""102"":""0""}]");
            Assert.False(server.IsRealHaveRole());
            server._realRoleServerList = JArray.Parse(@"[{""101"":""0"",""102"":""2""}]");
            Assert.True(server.IsRealHaveRole());
            Assert.True(server.ServerHaveRealRole("102"));
            Assert.False(server.ServerHaveRealRole("101"));
            Assert.False(server.ServerHaveRealRole("103"));
        }

        [Fact]
        public void RealNameNeedsTheGameAndTheSwitch()
        {
            ServerController server = Loaded();
            // Game 2 has realName "1", yet the result stays false until _isOpenFcm is set.
            server.RefreshRealName("2");
            Assert.False(server._needRealName);

            server._isOpenFcm = true;
            server.RefreshRealName("2");
            Assert.True(server._needRealName);
            // Game 5 has no realName, so even with the switch on, no real name is needed.
            server.RefreshRealName("5");
            Assert.False(server._needRealName);
        }

        [Fact]
        public void CustomAddressesComeFromTheServerList()
        {
            ServerController server = new ServerController();
            // Before a server list is loaded, the custom addresses are null.
            Assert.Null(server.GetRoleInfoUrl());
            Assert.Null(server.GetClientIpUrl());

            // The custom object's roleinfoUrl, clientIPUrl and Mac keys feed the three getters.
            server._srvList = JsonConvert.DeserializeObject<SrvList>(
                @"{""serverData"":[{""srvid"":""101""}],""custom"":{""roleinfoUrl"":""http://role.example/"",""clientIPUrl"":""http://ip.example/"",""Mac"":""http://mac.example/""}}");
            Assert.Equal("http://role.example/", server.GetRoleInfoUrl());
            Assert.Equal("http://ip.example/", server.GetClientIpUrl());
            Assert.Equal("http://mac.example/", server.GetMacUrl());
        }
    }
}
