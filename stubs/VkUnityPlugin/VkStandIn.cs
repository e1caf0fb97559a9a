// Stand-in for the VK Unity plugin (a social network's sign-in and API): in-memory accounts, the API answers and the native Sender.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
    /// <summary>Stub-only: the accounts, friends, groups and app events that VkApi.Call answers from.</summary>
    public static class VkStandIn
    {
        /// <summary>
        /// The level board only ranks users with a stored value, and any other activity id falls to
        /// the error on 205.
        /// </summary>
        public const int LevelActivity = 1;
        public const int ScoreActivity = 2;
        /// <summary>One line per invite/request sent through the native Sender: "invite ID TEXT".</summary>
        public static readonly List<string> SentRequests = new List<string>();

        class User { public long Id; public string First, Last; }
        class Fail : Exception { public Fail(string m) : base(m) { } }

        static readonly Dictionary<long, User> users = new Dictionary<long, User>();
        static readonly List<long> friends = new List<long>();
        static readonly HashSet<long> appFriends = new HashSet<long>();
        static readonly Dictionary<long, string> groups = new Dictionary<long, string>();
        static readonly HashSet<long> memberOf = new HashSet<long>();
        static readonly Dictionary<long, Dictionary<int, int>> events = new Dictionary<long, Dictionary<int, int>>();
        static long player;
        static bool registered;
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static bool HasPlayer { get { return users.ContainsKey(player); } }
        internal static long PlayerId { get { return player; } }

        public static void AddUser(long id, string first, string last)
        {
            users[id] = new User { Id = id, First = first, Last = last };
        }

        /// <summary>The account that Login signs in (added with AddUser first).</summary>
        public static void SetPlayer(long id)
        {
            if (!users.ContainsKey(id)) throw new ArgumentException("no VK user " + id);
            player = id;
        }

        public static void AddFriend(long id, bool appInstalled)
        {
            if (!users.ContainsKey(id)) throw new ArgumentException("no VK user " + id);
            if (!friends.Contains(id)) friends.Add(id);
            if (appInstalled) appFriends.Add(id); else appFriends.Remove(id);
        }

        public static void AddGroup(long id, string name, bool playerIsMember = false)
        {
            groups[id] = name;
            if (playerIsMember) memberOf.Add(id); else memberOf.Remove(id);
        }

        public static bool IsMember(long groupId) { return memberOf.Contains(groupId); }

        public static void SetEventValue(long userId, int activityId, int value)
        {
            Dictionary<int, int> e;
            if (!events.TryGetValue(userId, out e)) events[userId] = e = new Dictionary<int, int>();
            e[activityId] = value;
        }

        /// <summary>The kept value of an app event (the best score or level sent), 0 when none.</summary>
        public static int GetEventValue(long userId, int activityId)
        {
            Dictionary<int, int> e;
            int v;
            return events.TryGetValue(userId, out e) && e.TryGetValue(activityId, out v) ? v : 0;
        }

        /// <summary>Empties the store and logs out without raising LoggedOut.</summary>
        public static void Reset()
        {
            users.Clear(); friends.Clear(); appFriends.Clear(); groups.Clear(); memberOf.Clear(); events.Clear();
            SentRequests.Clear();
            player = 0;
            VkApi.VkApiInstance.IsUserLoggedIn = false;
            VkApi.CurrentToken.secure_token = null;
        }

        /// <summary>Registers the native class vk.vkplugin.Sender with the engine stand-in (VkApi's static
        /// constructor calls it too).</summary>
        public static void RegisterNative()
        {
            if (registered) return;
            registered = true;
            AndroidJavaClass.Register("vk.vkplugin.Sender", Native);
        }

        static object Native(string member, object[] args)
        {
            if (member == "isLoggedIn") return VkApi.VkApiInstance.IsUserLoggedIn;
            if (member != "StartActivityForCallBack") throw new InvalidOperationException("vk.vkplugin.Sender has no method " + member);
            string target = (string)args[0], action = (string)args[1];
            string[] a = ((string)args[3] ?? "").Split(new[] { "<,>" }, StringSplitOptions.None);
            string result = "";
            bool ok = true;
            try
            {
                switch (action)
                {
                    case "INIT": break;
                    case "LOGIN":
                        VkApi.VkApiInstance.Login();
                        if (!VkApi.VkApiInstance.IsUserLoggedIn) throw new Fail("Canceled by user");
                        break;
                    case "LOGOUT": VkApi.VkApiInstance.Logout(); break;
                    case "INVITE_FRIENDS":
                    case "REQUEST_TO_FRIENDS":
                        result = SendRequest(action == "INVITE_FRIENDS", a);
                        break;
                    default: throw new Fail("action not supported: " + action);
                }
            }
            catch (Fail f)
            {
                ok = false;
                result = f.Message;
            }
            var reply = new Dictionary<string, object> { { "action", action.ToLowerInvariant() }, { "status", ok ? "success" : "error" }, { "result", result } };
            var go = GameObject.Find(target);
            if (go == null) Debug.LogWarning("[VK] no object " + target + " for vkPluginResponse");
            else go.SendMessage("vkPluginResponse", ToJson(reply));
            return null;
        }

        static string SendRequest(bool invite, string[] a)
        {
            if (!VkApi.VkApiInstance.IsUserLoggedIn) throw new Fail("User authorization failed");
            long id;
            if (!long.TryParse(a[0], out id) || !friends.Contains(id)) throw new Fail("Access denied: not a friend");
            if (invite && appFriends.Contains(id)) throw new Fail("The user has already installed the app");
            if (!invite && !appFriends.Contains(id)) throw new Fail("The user has not installed the app");
            string line = (invite ? "invite " : "request ") + id + " " + (a.Length > 1 ? a[1] : "");
            SentRequests.Add(line);
            Debug.Log("[VK] " + line);
            return SentRequests.Count.ToString();
        }

        /// <summary>The whole JSON body for an API url such as "users.get?user_ids=1&amp;fields=photo_200";
        /// error gets the message on failure.</summary>
        internal static string Answer(string url, bool secure, out string error)
        {
            error = null;
            url = url ?? "";
            int q = url.IndexOf('?');
            string method = q < 0 ? url : url.Substring(0, q);
            var p = new Dictionary<string, string>();
            if (q >= 0)
                foreach (var pair in url.Substring(q + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0) p[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            try
            {
                // A failing method gives an error object holding only error_msg. The VK API's
                // error object also carries error_code and request_params.
                return ToJson(new Dictionary<string, object> { { "response", Method(method, p, secure) } });
            }
            catch (Fail f)
            {
                error = f.Message;
                return ToJson(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "error_msg", f.Message } } } });
            }
        }

        static object Method(string method, Dictionary<string, string> p, bool secure)
        {
            if (!VkApi.VkApiInstance.IsUserLoggedIn) throw new Fail("User authorization failed: no access_token passed.");
            if (method.StartsWith("secure.") && (!secure || string.IsNullOrEmpty(VkApi.CurrentToken.secure_token)))
                throw new Fail("Access denied: this method needs the secure token");
            string fields = Arg(p, "fields", "");
            switch (method)
            {
                case "users.get":
                {
                    var ids = p.ContainsKey("user_ids") ? Ids(p["user_ids"]) : new List<long> { player };
                    var list = ids.Where(users.ContainsKey).Select(id => (object)UserJson(id, fields)).ToList();
                    if (list.Count == 0) throw new Fail("Invalid user id");
                    return list;
                }
                case "friends.get":
                {
                    IEnumerable<long> list = friends;
                    if (Arg(p, "order", "") == "name") list = list.OrderBy(id => users[id].First).ThenBy(id => users[id].Last);
                    return Page(list.Select(id => (object)UserJson(id, fields)).ToList(), p);
                }
                case "apps.getFriendsList":
                {
                    bool installed = Arg(p, "type", "invite") == "request";
                    bool extended = Arg(p, "extended", "0") == "1";
                    return Page(friends.Where(id => appFriends.Contains(id) == installed)
                        .Select(id => extended ? UserJson(id, fields) : (object)id).ToList(), p);
                }
                case "apps.getLeaderboard":
                {
                    string type = Arg(p, "type", "level");
                    int activity = type == "score" ? ScoreActivity : type == "level" ? LevelActivity : 0;
                    if (activity == 0) throw new Fail("One of the parameters specified was missing or invalid: type");
                    IEnumerable<long> who = Arg(p, "global", "1") == "1" ? users.Keys : new[] { player }.Concat(friends);
                    var ranked = who.Distinct().Where(id => events.ContainsKey(id) && events[id].ContainsKey(activity))
                        .OrderByDescending(id => events[id][activity]).ThenBy(id => id).ToList();
                    var r = new Dictionary<string, object>
                    {
                        { "count", ranked.Count },
                        { "items", ranked.Select(id => (object)new Dictionary<string, object> { { "user_id", id }, { type, events[id][activity] } }).ToList() }
                    };
                    if (Arg(p, "extended", "0") == "1") r["profiles"] = ranked.Select(id => (object)UserJson(id, "photo_100")).ToList();
                    return r;
                }
                case "groups.getById":
                {
                    var list = Ids(Arg(p, "group_ids", Arg(p, "group_id", ""))).Where(groups.ContainsKey).Select(id => (object)new Dictionary<string, object>
                    {
                        { "id", id }, { "name", groups[id] }, { "screen_name", "club" + id }, { "type", "group" },
                        { "is_member", memberOf.Contains(id) ? 1 : 0 }, { "photo_200", Photo("200", id) }
                    }).ToList();
                    if (list.Count == 0) throw new Fail("One of the parameters specified was missing or invalid: group_ids");
                    return list;
                }
                case "groups.join":
                {
                    long id;
                    if (!long.TryParse(Arg(p, "group_id", ""), out id) || !groups.ContainsKey(id)) throw new Fail("Invalid group id");
                    memberOf.Add(id);
                    return 1;
                }
                case "secure.addAppEvent":
                {
                    long id;
                    int activity, value;
                    if (!long.TryParse(Arg(p, "user_id", ""), out id) || !users.ContainsKey(id)) throw new Fail("Invalid user id");
                    if (!int.TryParse(Arg(p, "activity_id", ""), out activity)) throw new Fail("Invalid activity_id");
                    if (!int.TryParse(Arg(p, "value", ""), out value))
                    {
                        if (activity <= ScoreActivity) throw new Fail("One of the parameters specified was missing or invalid: value");
                        value = 1;
                    }
                    // A leaderboard keeps each user's best.
                    SetEventValue(id, activity, Math.Max(value, GetEventValue(id, activity)));
                    return 1;
                }
                case "secure.getUserLevel":
                    return Ids(Arg(p, "user_ids", "")).Where(users.ContainsKey)
                        .Select(id => (object)new Dictionary<string, object> { { "id", id }, { "level", GetEventValue(id, LevelActivity) } }).ToList();
                default:
                    throw new Fail("Unknown method passed: " + method);
            }
        }

        static string Arg(Dictionary<string, string> p, string key, string fallback)
        {
            string v;
            return p.TryGetValue(key, out v) ? v : fallback;
        }

        static List<long> Ids(string s)
        {
            var ids = new List<long>();
            long id;
            foreach (var part in s.Split(',')) if (long.TryParse(part.Trim(), out id)) ids.Add(id);
            return ids;
        }

        static Dictionary<string, object> Page(List<object> all, Dictionary<string, string> p)
        {
            int offset, count;
            if (!int.TryParse(Arg(p, "offset", "0"), out offset) || offset < 0) offset = 0;
            if (!int.TryParse(Arg(p, "count", ""), out count) || count < 0) count = int.MaxValue;
            return new Dictionary<string, object> { { "count", all.Count }, { "items", all.Skip(offset).Take(count).ToList() } };
        }

        static Dictionary<string, object> UserJson(long id, string fields)
        {
            var u = users[id];
            var d = new Dictionary<string, object> { { "id", id }, { "first_name", u.First }, { "last_name", u.Last } };
            foreach (var size in new[] { "100", "200" })
                if (fields.Contains("photo_" + size)) d["photo_" + size] = Photo(size, id);
            return d;
        }

        /// <summary>
        /// Photo links here are built from the size and the id alone. The VK API answers with the
        /// address of the image that is actually stored.
        /// </summary>
        static string Photo(string size, long id) { return "https://vk.invalid/photo_" + size + "/" + id + ".jpg"; }

        static string ToJson(object o) { return JsonSerializer.Serialize(o, jsonOptions); }
    }
}
