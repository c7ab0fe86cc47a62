/*
 * Stand-in for the KPI tracker SDK, an analytics service that can't be had here: it prints the
 * event's category and each of its keys and values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GreeServiceTracker {
	public static class ServiceTracker {
		public static void LogCustomEvent(string category, Dictionary<string, string> values) {
			Console.WriteLine("[kpi] " + category + ": " + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)));
		}
	}
}
