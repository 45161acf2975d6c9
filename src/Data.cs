/*
 * Plain property classes describe game modules, server lists, images, notices, versions and
 * launcher backgrounds. ServerController is a shared singleton that holds the loaded ModelList and
 * SrvList together with login, selection and version state, and answers lookups against them. Most
 * per-game getters go through GetModelDataByGame, so they return null, "" or -1 until _modelList
 * is set. URL builders join winURL, the game directory name, a suffix and _modResVer. Retry parity
 * in _retryModTims switches between the primary and plan B endpoints.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Collections.Generic;

namespace MuLauncher
{
    /// <summary>
    /// One game module entry. GetModelDataByGame matches it on id, and the URL getters read winURL,
    /// srvlist, imageURL2 and noticeRUL from it.
    /// </summary>
    public class ModelData
    {
        public string id { get; set; }

        public string name { get; set; }

        public string gameName { get; set; }

        public string srvlist { get; set; }

        public string operid { get; set; }

        public string winURL { get; set; }

        public string imageURL { get; set; }

        public string imageURL2 { get; set; }

        public string noticeRUL { get; set; }

        public string noticeMoreURL { get; set; }

        public string homeURL { get; set; }

        public string rechargeURL { get; set; }

        public string strategyURL { get; set; }

        public string helpURL { get; set; }

        public string realName { get; set; }

        public string giftUrl { get; set; }

        public string register { get; set; }

        public string gid { get; set; }

        public string pwd { get; set; }

        public string agreement { get; set; }

        public int openday { get; set; }

        public string gameDataURL { get; set; }
    }

    /// <summary>
    /// Root of the module data. modData is searched in order by GetModelDataByGame, and
    /// ResetSelectGame uses its first entry.
    /// </summary>
    public class ModelList
    {
        public string resVer { get; set; }

        public string refer { get; set; }

        public string urlsuffix { get; set; }

        public string currVersion { get; set; }

        public string reviewVersion { get; set; }

        public string VersionURL { get; set; }

        public IList<ModelData> modData { get; set; }

        public string GetRegtimeUrl { get; set; }
    }

    public class SrvInfo
    {
        public string srvip { get; set; }

        public string srvid { get; set; }

        public string srvname { get; set; }

        public string port { get; set; }

        public string beta { get; set; }

        public string state { get; set; }

        public string urlsuffix { get; set; }

        public string tag { get; set; }
    }

    public class SrvGroup
    {
        public string name { get; set; }

        public string tag { get; set; }
    }

    public class Costom
    {
        public string clientIPUrl { get; set; }

        public string announceUrl { get; set; }

        public string roleinfoUrl { get; set; }
    }

    /// <summary>
    /// Server list for a game. custom is read by key through GetCustom for the role info, Mac and
    /// client IP URLs.
    /// </summary>
    public class SrvList
    {
        public string refer { get; set; }

        public IList<SrvInfo> serverData { get; set; }

        public IList<SrvGroup> serverGroup { get; set; }

        public List<string> whitelist { get; set; }

        public List<string> referArr { get; set; }

        public JObject custom { get; set; }
    }

    public class GroupData
    {
        public List<SrvInfo> serverList { get; set; }

        public string name { get; set; }

        public string tag { get; set; }
    }

    public class ImageData
    {
        public string img { get; set; }

        public string url { get; set; }
    }

    public class ImageList
    {
        public IList<ImageData> flash { get; set; }
    }

    public class NoticeData
    {
        public string title { get; set; }

        public string url { get; set; }
    }

    public class NoticeList
    {
        public IList<NoticeData> news { get; set; }
    }

    public class GameVersion
    {
        public string version { get; set; }
    }

    public class LauncherBg
    {
        public string img { get; set; }

        public string version { get; set; }
    }

    public class LauncherBgList
    {
        public IList<LauncherBg> bg { get; set; }
    }

    //用来保存帐号密码
    public class RembPassword
    {
        public string account { get; set; }
        public string password { get; set; }
        public string IsRemember { get; set; }
    }
    /// <summary>
    /// Shared launcher state and lookups. Reach it through Instance so every caller sees the same
    /// loaded lists and selections.
    /// </summary>
    public class ServerController
    {
        public string _url_modInfo { get; set; }

        public string _channelId { get; set; }

        public ModelList _modelList { get; set; }

        public SrvList _srvList { get; set; }

        public GameVersion _gameVersion { get; set; }

        public GameVersion _localGameVersion { get; set; }

        public string _selectGame { get; set; }

        public string _selectServerId { get; set; }

        public int _selectServerIndex { get; set; }

        public int _resolutionIndex { get; set; }

        public string _selfIp { get; set; }

        public string _modResVer { get; set; }

        public string _account { get; set; }

        public string _password { get; set; }

        public bool _needRealName { get; set; }

        public string agent_id { get; set; }

        public string place_id { get; set; }

        public Newtonsoft.Json.Linq.JArray _realRoleServerList { get; set; }

        public bool _isWhiteIp { get; set; }

        public int _reg_time { get; set; }

        public bool _isNetbar { get; set; }

        public bool _isOpenFcm { get; set; }//是否开启防沉迷

        /// <summary>
        /// Its parity picks the endpoint in GetModelURL and GetSdkURL, so raising it by one after a
        /// failure alternates primary and plan B.
        /// </summary>
        public int _retryModTims { get; set; }

        public RembPassword _rembPassword { get; set; }

        /// <summary>
        /// Created once during type initialisation, before any caller reads Instance.
        /// </summary>
        private static ServerController instance = new ServerController();
        public static ServerController Instance {
            get{return instance;}
        }


        /// <summary>
        /// Starts as an empty list, so IsHaveRole is false until role server ids are added.
        /// </summary>
        public List<string> _roleServerList = new List<string>();

        public ServerController()
        {
            _url_modInfo = Define.url_mod;
            // _channelId is substituted for each "%s" in the module and server list URLs.
            _channelId = Define.channelId[Define.SDK_ID];
            _selectServerIndex = 0;
            _selectServerId = "";
        }

        /// <summary>
        /// Even retry counts use url_mod and odd counts use url_mod_planB. For example, 0 gives
        /// url_mod, 1 gives planB and 2 gives url_mod again. The chosen URL is also stored back in
        /// _url_modInfo.
        /// </summary>
        public string GetModelURL()
        {
            //try a mod url in every 2 times.
            _url_modInfo = (_retryModTims % 2 == 0 ? Define.url_mod : Define.url_mod_planB);
            return _url_modInfo.Replace("%s", _channelId);
        }

        public string GetSdkURL(){

            // Same parity rule as GetModelURL, but there is no channel substitution.
            string sdk_url = (_retryModTims % 2 == 0 ? Define.sdk_url : Define.sdk_url_planB);

            return sdk_url;
        }

        public string GetServerListURL(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            // An unknown game or an unloaded module list gives "", not null.
            if (data != null)
                return data.srvlist.Replace("%s", _channelId);
            else
                return "";
        }

        /// <summary>
        /// Linear search that compares ids with an exact, case-sensitive string match. The first
        /// match wins if ids repeat, and null comes back when nothing is loaded or nothing matches.
        /// </summary>
        public ModelData GetModelDataByGame(string gameId)
        {
            if (_modelList == null || _modelList.modData == null)
                return null;

            for (var i = 0; i < _modelList.modData.Count; i++)
            {
                ModelData data = _modelList.modData[i];
                if (data.id == gameId)
                    return data;
            }

            return null;
        }

        public string GetImageURL(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            // Empty or missing imageURL2 yields "". Otherwise a ?v=timestamp query is added so
            // each request URL differs.
            if (data != null && data.imageURL2 !=null && data.imageURL2.Length>0)
            {
                return data.imageURL2+"?v="+Utils.GetTimestamp();
            }
            else
            {
                return "";
            }
        }

        public string GetNoticeURL(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            // Same rule as GetImageURL, applied to noticeRUL.
            if (data != null && data.noticeRUL!=null && data.noticeRUL.Length>0)
            {
                return data.noticeRUL+"?v="+Utils.GetTimestamp();
            }
            else
            {
                return "";
            }
        }

        public string GetGameName(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            if (data != null)
                return data.gameName;
            else
                return "";
        }

        public string GetXmlName(string gameId)
        {
            // Example: gameId "7" gives "Mu7".
            return "Mu"+gameId;
        }

        public string GetGameVersionUrl(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            // Null for an unknown game or an empty winURL. _modResVer is appended as-is after the
            // file name.
            if (data == null || data.winURL.Length < 1)
                return null;
            return data.winURL +Utils.GetGameDirectoryName(gameId)+ "_version.txt"+_modResVer;
        }

        public string GetGameVersion(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            // Same guard as GetGameVersionUrl, but it returns the module's name field.
            if (data == null || data.winURL.Length < 1)
                return null;
            return data.name;
        }



        public string GetGameUrl(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            if (data == null || data.winURL.Length < 1)
                return null;
            return data.winURL+Utils.GetGameDirectoryName(gameId)+".zip"+_modResVer;
        }

        /// <summary>
        /// True means the game still has to be downloaded, that is, its start file is not on disk.
        /// </summary>
        public bool CheckGameDownload(string gameId)
        {
            string gameName = GetGameName(gameId);

            if (gameName == null)
                return true;

            //判断是否存在启动文件
            string filename = Utils.getGameStartPath(gameId,gameName);

            if (File.Exists(filename))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Checks run in order. A missing install returns true and a missing local version file
        /// returns true. No remote version returns false, because there is nothing to compare. A
        /// remote version with no local one returns true. Otherwise Command.CheckUpdate compares
        /// local with remote. _gameVersion and _localGameVersion must be loaded before this call.
        /// </summary>
        public bool CheckGameUpdate(string gameId)
        {
            //判断是否需要更新
            if (CheckGameDownload(gameId))
                return true;

            string version_path = Utils.getGameVersionPath(gameId);

            if (!File.Exists(version_path))
                return true;

            if (_gameVersion != null && _gameVersion.version != null && _gameVersion.version.Length > 0)
            {
                if (_localGameVersion != null && _localGameVersion.version != null && _localGameVersion.version.Length > 0)
                {
                    return Command.CheckUpdate(_localGameVersion.version, _gameVersion.version);
                }
                else
                    return true;
            }
            else
                return false;

        }

        public string GetUpdateUrl(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            // Unlike GetGameUrl, this checks only for an unknown game, not for an empty winURL.
            if (data == null)
                return null;
            return data.winURL+Utils.GetGameDirectoryName(gameId) + "_patch.zip" +_modResVer;
        }

        public string GetUpdatePath(string gameId)
        {
            // Local download target for the patch. The .tmp suffix keeps it apart from the
            // finished zip name.
            return Utils.getGamePath() + Utils.GetGameDirectoryName(gameId) + "_patch.zip.tmp";
        }

        public JObject GetCustom()
        {
            // Null until a server list has been loaded.
            if (_srvList == null)
                return null;

            return _srvList.custom;
        }

        public string GetRoleInfoUrl()
        {
            JObject custom = GetCustom();

            // Null when no server list is loaded. Otherwise the roleinfoUrl key must be present in
            // custom.
            if (custom == null)
                return null;
            return custom["roleinfoUrl"].ToString();
        }

        public bool IsHaveRole()
        {
            if (_roleServerList != null && _roleServerList.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True only when some id in _roleServerList exactly equals srvId.
        /// </summary>
        public bool ServerHaveRole(string srvId)
        {
            if (_roleServerList != null && _roleServerList.Count > 0)
            {
                foreach(string id in _roleServerList){
                    if (id == srvId)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the first element of _realRoleServerList is examined. Each child token is converted
        /// to a string, and any value other than "0" counts as a role. A conversion error is caught
        /// and gives false.
        /// </summary>
        public bool IsRealHaveRole()
        {
            try
            {
                if (_realRoleServerList != null && _realRoleServerList.Count > 0)
                {
                    foreach (JToken serverList in _realRoleServerList[0])
                    {
                        string num = (string)serverList;
                        if (num != "0")
                            return true;
                    }

                }
            }
            catch { }

            return false;
        }

        public bool ServerHaveRealRole(string srvId)
        {                                                   
            try
            {
                if (_realRoleServerList != null && _realRoleServerList.Count > 0)
                {
                    // Looks up srvId in the first element. A value of "3" counts as a role, while
                    // "0" or a missing key does not. Lookup errors are caught and give false.
                    if (_realRoleServerList[0][srvId] != null && (string)_realRoleServerList[0][srvId] != "0")
                    {
                        return true;
                    }

                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Caches the result in _needRealName. It is true only when the module's realName is "1"
        /// and _isOpenFcm is set, so call it again after either one changes.
        /// </summary>
        public void RefreshRealName(string gameId)
        {


            ModelData data = GetModelDataByGame(gameId);

            if (data != null && data.realName != null && data.realName == "1"&&_isOpenFcm==true)
                _needRealName = true;
            else
                _needRealName = false;
        }

        public bool IsRegistered()
        {
            // Both account and password must be non-empty. A null value counts the same as an
            // empty one.
            if (_account != null && _account.Length > 0 && _password != null && _password.Length > 0)
                return true;
            else
                return false;
        }

        public string GetMacUrl()
        {
            JObject custom = GetCustom();

            if (custom == null)
                return null;
            // Same rule as GetRoleInfoUrl, applied to the Mac key.
            return custom["Mac"].ToString();
        }

        public string GetClientIpUrl()
        {
            JObject custom = GetCustom();

            if (custom == null)
                return null;
            // Same rule as GetRoleInfoUrl, applied to the clientIPUrl key.
            return custom["clientIPUrl"].ToString();
        }

        public bool CheckQuickRegist(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            if (data == null)
                return false;

            // Quick registration is enabled only when register is exactly "1".
            return data.register == "1";
        }

        public string GetOperid(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            if (data == null)
                return null;
            return data.operid;
        }
        public string GetGid(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            if (data == null)
                return null;
            return data.gid;
        }
        public string GetFrogetUrl(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            if (data == null)
                return null;
            return data.pwd;
        }

        public string GetAgreementUrl(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            if (data == null)
                return null;
            return data.agreement;
        }

        public int GetOpenDay(string gameId)
        {
            ModelData data = GetModelDataByGame(gameId);

            // -1 marks an unknown game, which keeps it distinct from an openday of 0.
            if (data == null)
                return -1;
            return data.openday;
        }

        public void SaveRegTime(int reg_time)
        {
            _reg_time = reg_time;
        }

        public string GetReferModuleID()
        {
            // Null when no module list is loaded or it has no refer value.
            if (_modelList != null && _modelList.refer != null)
            {
                return _modelList.refer;
            }
            else
                return null;
        }

        public void ResetSelectGame()
        {
            // Leaves _selectGame unchanged when the module list is missing or empty.
            if (_modelList != null && _modelList.modData != null && _modelList.modData.Count > 0)
                _selectGame = _modelList.modData[0].id;
        }
    }
}
