// Stand-in for the VK Unity plugin (a social network's sign-in and API): request, error, user and group types.
using System;
using System.Collections.Generic;

namespace com.calroRix.VkUnityPlugin
{
    public class VKRequest
    {
        public string url;
        public Action<VKRequest> CallBackFunction;
        public string response;
        public VKError error;
    }

    public class VKError
    {
        public string error_msg;
    }

    public class VKUser
    {
        public long id;
        public string first_name;
        public string last_name;
        public string photo_100;
        public string photo_200;

        public static VKUser Deserialize(object data)
        {
            var d = (Dictionary<string, object>)data;
            return new VKUser
            {
                id = d.ContainsKey("id") ? Convert.ToInt64(d["id"]) : 0,
                first_name = Get(d, "first_name"),
                last_name = Get(d, "last_name"),
                photo_100 = Get(d, "photo_100"),
                photo_200 = Get(d, "photo_200")
            };
        }

        internal static string Get(Dictionary<string, object> d, string key)
        {
            object v;
            return d.TryGetValue(key, out v) && v != null ? v.ToString() : null;
        }
    }

    public class VKGroup
    {
        public long id;
        public int is_member;

        public static VKGroup Deserialise(object data)
        {
            var d = (Dictionary<string, object>)data;
            return new VKGroup
            {
                id = d.ContainsKey("id") ? Convert.ToInt64(d["id"]) : 0,
                is_member = d.ContainsKey("is_member") ? Convert.ToInt32(d["is_member"]) : 0
            };
        }
    }
}
