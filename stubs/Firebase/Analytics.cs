// Stand-in for Firebase Analytics (Firebase.Analytics): events and user properties are written to the log (stderr).
using System;
using System.Linq;

namespace Firebase
{
    // The game imports the Firebase root namespace and calls nothing in it.
    public static class FirebaseApp { }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventJoinGroup = "join_group";
        public const string EventLevelEnd = "level_end";
        public const string EventLevelStart = "level_start";
        public const string EventLevelUp = "level_up";
        public const string EventPostScore = "post_score";
        public const string EventSelectContent = "select_content";
        public const string EventSignUp = "sign_up";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string ParameterCharacter = "character";
        public const string ParameterContentType = "content_type";
        public const string ParameterGroupId = "group_id";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";
        public const string ParameterLevelName = "level_name";
        public const string ParameterScore = "score";
        public const string ParameterSignUpMethod = "sign_up_method";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, long parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        /// <summary>
        /// This stub only prints the event and its parameters to standard error, while Firebase
        /// Analytics records them for upload; SetUserProperty below likewise only prints.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.Error.WriteLine("FirebaseAnalytics event: " + name + string.Concat(parameters.Select(p => " " + p.name + "=" + p.value)));
        }

        public static void SetUserProperty(string name, string property)
        {
            Console.Error.WriteLine("FirebaseAnalytics user property: " + name + "=" + property);
        }
    }
}
