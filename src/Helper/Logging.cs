/*
 * Writes timestamped entries to System.Diagnostics.Trace, with a shared lock so one entry's
 * timestamp and text stay together across threads. Every public method routes through WriteLine or
 * WriteException, and each of those writes a blank line and the current time first.
 */
using System;
using System.Diagnostics;

namespace WELVILIA.Helper
{
	/// <summary>
	/// Summary description for Logging.
	/// </summary>
	internal sealed class Logging
	{
		/// <summary>
		/// Monitor locks are re-entrant, so the nested WriteLine and WriteException calls made
		/// while holding this lock do not deadlock.
		/// </summary>
		static Object syncLock = new Object();

		static Logging()
		{
		}

		private Logging()
		{
		}

		public static void WriteException(Exception e)
		{
			lock (syncLock)
			{
				WriteTimestamp();

				// Recurses to the innermost exception, and only that one is written in full. Each
				// level still writes a timestamp, so an exception with two nested inner exceptions
				// produces three timestamps.
				if (e.InnerException != null)
					Logging.WriteException(e.InnerException);
				else
					Trace.WriteLine(e);
			}
		}

		public static void WriteException(string description, Exception e)
		{
			lock (syncLock)
			{
				WriteLine(description);
				WriteLine(new string('-', 40));
				WriteException(e);
			}
		}

		public static void WriteLine(string line)
		{
			lock (syncLock)
			{
				WriteTimestamp();
				Trace.WriteLine(line);
			}
		}

		public static void WriteLine(string format, params object [] args)
		{
			lock (syncLock)
			{
				WriteLine(string.Format(format, args));
			}
		}

		private static void WriteTimestamp()
		{
			// The blank line visually separates entries in the trace output.
			Trace.WriteLine("");
			Trace.WriteLine(DateTime.Now.ToString());
		}

		public static void WriteRegistryKeyNotFound(string root, string entry)
		{
			Logging.WriteLine(string.Format("Registry key {0}\\{1} not found or not writable.", root, entry));
		}
	}
}
