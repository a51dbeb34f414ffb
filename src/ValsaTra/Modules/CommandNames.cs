/*
 * Holds fixed alias lists for several bot commands and turns some of them into display strings.
 */
namespace ValsaTra.Modules
{
    public class CommandNames
    {
        public string[] helpAlias = { "help", "help me", "helping", "commands", "command", "h", "halp" };
        public string[] pingAlias = { "ping", "pong", "lag", "Latency", "ms", "milliseconds", "delay", "p" };
        public string[] goodLuckAlias = { "good luck", "goodluck", "gl", "luck" };
        public string[] aiAddAlias = { "ai-add", "ai-add-listener", "ai_add", "ai_add_listener", "aiadd", "aiaddlistener", "ai add listener", "ai add", "ai-a", "ai a", "ai_a" };
        public string[] aiRemoveAlias = { "ai-remove", "ai-remove-listener", "ai_remove", "ai_remove_listener", "airemove", "airemovelistener", "ai remove listener", "ai remove", "ai-r", "ai r", "ai_r" };
        public string[] aiListAlias = { "ai-list", "ai_list", "ailist", "ai list", "ai-l", "ai l", "ai_l" };

        /// <summary>
        /// Appends every alias followed by a comma and a space, so the result ends with that
        /// separator: an array of "h" and "halp" would give "h, halp, ". An empty array gives an
        /// empty string.
        /// </summary>
        public string GetHelpAlias()
        {
            string alias = "";

            foreach (string newAlias in helpAlias)
            {
                alias += newAlias + ", ";
            }

            return alias;
        }

        /// <summary>
        /// Same concatenation as GetHelpAlias, over pingAlias.
        /// </summary>
        public string GetPingAlias()
        {
            string alias = "";

            foreach (string newAlias in pingAlias)
            {
                alias += newAlias + ", ";
            }

            return alias;
        }

        /// <summary>
        /// Same concatenation as GetHelpAlias, over aiAddAlias.
        /// </summary>
        public string GetAIAddAlias()
        {
            string alias = "";

            foreach (string newAlias in aiAddAlias)
            {
                alias += newAlias + ", ";
            }

            return alias;
        }

        /// <summary>
        /// Same concatenation as GetHelpAlias, over aiRemoveAlias.
        /// </summary>
        public string GetAIRemoveAlias()
        {
            string alias = "";

            foreach (string newAlias in aiRemoveAlias)
            {
                alias += newAlias + ", ";
            }

            return alias;
        }

        /// <summary>
        /// Same concatenation as GetHelpAlias, over aiListAlias.
        /// </summary>
        public string GetAIListAlias()
        {
            string alias = "";

            foreach (string newAlias in aiListAlias)
            {
                alias += newAlias + ", ";
            }

            return alias;
        }
    }
}
