/*
 * Stand-in for the F.O.X. ad-conversion tracker plug-in, a tracking service that can't be had
 * here: it prints what it would send.
 */
using System;

public static class FoxPlugin {
	public static void sendStartSession() {
		Console.WriteLine("[fox] start session");
	}

	public static void sendConversion(string name) {
		Console.WriteLine("[fox] conversion " + name);
	}
}
