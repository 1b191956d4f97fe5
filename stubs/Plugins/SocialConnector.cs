// Stand-in for the SocialConnector share-sheet plug-in: records and prints what the player is asked to share.
public static class SocialConnector {
	public static void Share(string text, string url, string textureUrl) {
		ServiceLog.Say("[Share] share sheet: \"" + text + "\""
			+ (string.IsNullOrEmpty(url) ? "" : " url " + url)
			+ (string.IsNullOrEmpty(textureUrl) ? "" : " image " + textureUrl));
	}
}
