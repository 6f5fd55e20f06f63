namespace Vision.Common.Storage
{
	/// <summary>
	/// Configuration keys of the archiving service's remoting endpoint, as the service writes them
	/// on start.
	/// </summary>
	public static class Server_Tags
	{
		public const ConfigurationTags ARCHIVE_SERVER_NAME = ConfigurationTags.ExchSyncRemotingServer;
		public const ConfigurationTags ARCHIVE_SERVICE_REMOTING_NAME = ConfigurationTags.ExchSyncRemotingAppName;
		public const ConfigurationTags ARCHIVE_SERVICE_PORT_NO = ConfigurationTags.ExchSyncRemotingPortNumber;
	}
}
