// Stand-in for the web page that hosts the web build, with Kongregate's page script: it receives
// Application.ExternalEval and Application.ExternalCall. Kongregate's initAPI answers on the next
// frame by sending "<id>|<name>|<token>" to the named object's method, for the user named by the
// environment variable KONGREGATE_USER (a guest, id 0, when unset); kongregate.stats.submit keeps
// the statistic and logs it; console.log logs; the rest is ignored. Written for this project from
// the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace WebHost
{
    public static class WebPage
    {
        private static readonly Regex InitApi = new Regex(
            @"kongregateUnitySupport\s*\.\s*initAPI\s*\(\s*(['""])(?<object>.*?)\1\s*,\s*(['""])(?<method>.*?)\2\s*\)");
        private static readonly Regex ConsoleLog = new Regex(
            @"console\s*\.\s*log\s*\(\s*(['""])(?<text>(?:\\.|(?!\1).)*)\1\s*\)");
        private static readonly Dictionary<string, List<object>> statistics = new Dictionary<string, List<object>>();

        static WebPage()
        {
            Engine.Resetting += () => statistics.Clear();
        }

        /// <summary>The statistics submitted to Kongregate: name to the values, in order.</summary>
        public static IReadOnlyDictionary<string, IReadOnlyList<object>> Statistics
        {
            get { return statistics.ToDictionary(p => p.Key, p => (IReadOnlyList<object>)p.Value.ToList()); }
        }

        /// <summary>Runs the page's part of a script, statement by statement in the order written.</summary>
        public static void Eval(string script)
        {
            if (string.IsNullOrEmpty(script))
            {
                return;
            }
            List<Match> found = InitApi.Matches(script).Cast<Match>()
                .Concat(ConsoleLog.Matches(script).Cast<Match>())
                .OrderBy(m => m.Index).ToList();
            foreach (Match m in found)
            {
                if (m.Groups["object"].Success)
                {
                    InitKongregateApi(m.Groups["object"].Value, m.Groups["method"].Value);
                }
                else
                {
                    Debug.Log("console: " + Unescape(m.Groups["text"].Value));
                }
            }
        }

        /// <summary>Calls a function of the page with the arguments.</summary>
        public static void Call(string functionName, object[] args)
        {
            if (functionName == "kongregate.stats.submit" && args != null && args.Length >= 2 && args[0] != null)
            {
                string name = args[0].ToString();
                if (!statistics.TryGetValue(name, out List<object> values))
                {
                    values = new List<object>();
                    statistics[name] = values;
                }
                values.Add(args[1]);
                Debug.Log("kongregate.stats.submit: " + name + " = " + Convert.ToString(args[1], CultureInfo.InvariantCulture));
            }
        }

        private static void InitKongregateApi(string objectName, string methodName)
        {
            string user = Environment.GetEnvironmentVariable("KONGREGATE_USER");
            string info;
            if (string.IsNullOrWhiteSpace(user))
            {
                info = "0|Guest|";
            }
            else
            {
                user = user.Trim();
                info = UserId(user).ToString(CultureInfo.InvariantCulture) + "|" + user + "|token-" + user;
            }
            Engine.NextFrame(() =>
            {
                GameObject target = GameObject.Find(objectName);
                if (target == null)
                {
                    Debug.LogWarning("web page: SendMessage: object " + objectName + " not found");
                    return;
                }
                target.SendMessage(methodName, info);
            });
        }

        // A JavaScript string literal's escapes: \n and \t, and any other escaped character as itself.
        private static string Unescape(string text)
        {
            return Regex.Replace(text, @"\\(.)", e =>
            {
                switch (e.Groups[1].Value)
                {
                    case "n":
                        return "\n";
                    case "t":
                        return "\t";
                    default:
                        return e.Groups[1].Value;
                }
            });
        }

        // A stable id in 1 .. int.MaxValue from the name (FNV-1a over its UTF-8 bytes); 0 is the guest.
        private static int UserId(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                hash = (hash ^ b) * 16777619;
            }
            return (int)(hash % int.MaxValue) + 1;
        }
    }
}
