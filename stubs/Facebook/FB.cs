// Stand-in for the Facebook SDK (Facebook.Unity, analytics): Init and app events are recorded and printed, nothing is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Stub-only: every LogAppEvent call, oldest first.</summary>
        public static readonly List<LoggedAppEvent> loggedEvents = new List<LoggedAppEvent>();

        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            // Set at once here, while the real FB.Init finishes asynchronously and reports through
            // a callback, so IsInitialized stays false until then.
            IsInitialized = true;
            Console.WriteLine("[FB] Init");
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[FB] ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var e = new LoggedAppEvent
            {
                logEvent = logEvent,
                valueToSum = valueToSum,
                parameters = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters)
            };
            loggedEvents.Add(e);
            Console.WriteLine("[FB] " + e);
        }

        /// <summary>Stub-only: one recorded app event.</summary>
        public class LoggedAppEvent
        {
            public string logEvent;
            public float? valueToSum;
            public Dictionary<string, object> parameters;

            public override string ToString()
            {
                string value = valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "";
                return logEvent + value + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
            }
        }
    }

    public class AccessToken { }

    public class ResultContainer { }

    public interface IFacebookCallbackHandler { }

    public interface IFacebookResultHandler { }
}
