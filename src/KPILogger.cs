/*
 * Buffers analytics events in memory as string key/value pairs grouped by category, then hands a
 * category's dictionary to the service tracker. Int and float values are turned to text and routed
 * through the string overload. Storing and sending are separate steps, and sending leaves the
 * buffer as it is, so callers clear it themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class KPILogger {

	private static Dictionary<string, Dictionary<string, string>> storedEvents = new Dictionary<string, Dictionary<string, string>>();

	public static void StoreEvent (string category, string key, string value) {
		if (!storedEvents.ContainsKey(category)) {
			storedEvents.Add(category, new Dictionary<string, string>());
		}
		// Dictionary.Add throws if the key is already stored under this category, so each key can
		// be stored once until that category is cleared.
		storedEvents[category].Add(key, value);
		ConsoleLogger.Log("[KPI LOGGER] STORING EVENT: " + category + " : " + key + " : " + value);
	}
	public static void StoreEvent (string category, string key, int value) {
		StoreEvent(category, key, value.ToString());
	}
	public static void StoreEvent (string category, string key, float value) {
		StoreEvent(category, key, value.ToString());
	}

	public static void ClearEvents () {
		foreach (KeyValuePair<string, Dictionary<string, string>> pair in storedEvents) {
			storedEvents[pair.Key].Clear();
		}
		storedEvents.Clear();
		ConsoleLogger.Log("[KPI LOGGER] CLEARING EVENTS");
	}
	public static void ClearEvents (string category) {
		if (storedEvents.ContainsKey(category)) {
			storedEvents[category].Clear();
		}
		ConsoleLogger.Log("[KPI LOGGER] CLEARING EVENTS: " + category);
	}

	public static void SendAllEvents () {
		foreach (KeyValuePair<string, Dictionary<string, string>> pair in storedEvents) {
			GreeServiceTracker.ServiceTracker.LogCustomEvent(pair.Key, pair.Value);
		}
		ConsoleLogger.Log("[KPI LOGGER] SENDING ALL STORED EVENTS");
	}
	public static void SendEvents (string category) {
		GreeServiceTracker.ServiceTracker.LogCustomEvent(category, storedEvents[category]);
		ConsoleLogger.Log("[KPI LOGGER] SENDING STORED EVENTS: " + category);
	}
}
