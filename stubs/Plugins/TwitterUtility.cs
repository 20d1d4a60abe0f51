// Stand-in for the native share-sheet plug-in TwitterUtility: the message is handed to the device (the host prints it).
using System.Collections.Generic;

public static class TwitterUtility {
	public static List<string> tweets = new List<string>();

	public static void tweet(string message) { tweets.Add(message); }
}
