using System;

using WELVILIA.Helper;

namespace Testing
{
    /// <summary>
    /// Passes on the answer to one of the environment checks and writes the question with the
    /// label of that answer to the log.
    /// </summary>
    public sealed class Answer
    {
        private Answer()
        {
        }

        public static bool Ask(string question, string yesText, string noText, bool answer)
        {
            return Ask(question, yesText, noText, answer, true);
        }

        /// <summary>
        /// With log false, nothing is written.
        /// </summary>
        public static bool Ask(string question, string yesText, string noText, bool answer, bool log)
        {
            if (log)
                Logging.WriteLine("{0} {1}", question, answer ? yesText : noText);

            return answer;
        }
    }
}
