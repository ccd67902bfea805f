using System;
using System.Collections;
using System.Diagnostics;

namespace WELVILIA.Helper
{
    internal sealed class Processes
    {
        private Processes()
        {
        }

        /// <summary>
        /// The running processes of that name, without the .exe extension.
        /// </summary>
        public static ArrayList GetProcessByName(string name)
        {
            return new ArrayList(Process.GetProcessesByName(name));
        }
    }
}
