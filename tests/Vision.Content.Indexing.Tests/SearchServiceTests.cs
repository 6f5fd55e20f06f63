/*
 * Runs the search service as a separate mono process. It checks that a search through the service
 * gives the same hits as the in-process search over the fixture's index. The settings are written
 * to the archive database first. The client retries until the service answers, and the finally
 * block tells the service to stop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Vision.Common.Storage;
using Vision.Content.Indexing.Searches;
using Vision.Tiers.Business;
using Xunit;

namespace Vision.Content.Indexing.Tests
{
	public partial class SearchTests
	{
		/// <summary>
		/// The service reads its settings from the archive database, and the client reads the same
		/// stored values under its own tag names.
		/// </summary>
		[Fact]
		public void SearchServiceStartedWithRReturnsTheSameHits()
		{
			// Binding to port 0 lets the system pick a free port; the listener is stopped again so
			// the service can take that port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			using (BTConfiguration stored = new BTConfiguration(true))
			{
				stored.SetTagValue(ConfigurationTags.FTIndexDataLocation, _Archive.Config.IndexDataLocation);
				stored.SetTagValue(ConfigurationTags.SearchServicePort, port.ToString());
				stored.SetTagValue(ConfigurationTags.RemotingObjectUri, "ValvoLioSearchService");
				stored.SetTagValue(ConfigurationTags.audev1_cfgtag_searchcontentindexing_remotingserver, "127.0.0.1");
				stored.SetTagValue(ConfigurationTags.SearchUseSearchService, "1");
			}

			string service = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Vision.Content.Search.Service.exe");
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + service + "\" /R") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
			using (Process process = Process.Start(start))
			using (BTConfiguration client = new BTConfiguration(true))
			{
				// Reading the redirected output keeps the child's output pipe from filling up.
				process.BeginOutputReadLine();
				try
				{
					MessageSearch budget = new MessageSearch { SearchBodyText = "budget" };
					string[] remote = null;
					// The service needs time to start, so a failing query is retried every 500 ms.
					// After 60 s the exception filter no longer matches, and the failure ends the
					// test.
					for (DateTime deadline = DateTime.Now.AddSeconds(60); remote == null; Thread.Sleep(500))
					{
						try
						{
							remote = Find(new SearchEngine().QueryMessages(budget, Archive.Store, client, true, false, SortFieldEnum.DateSend));
						}
						catch (Exception) when (DateTime.Now < deadline)
						{
						}
					}

					Assert.Equal(Find(new SearchEngine().QueryMessages(budget, Archive.Store, _Archive.Config, true, false, SortFieldEnum.DateSend)), remote);
					Assert.Equal(new[] { Archive.Id(2, 102) }, Find(new SearchEngine().QueryAttachments(new AttachmentSearch { SearchString = "giraffe" }, Archive.Store, client, true, true, SortFieldEnum.DateSend)));
				}
				finally
				{
					// Sends a line on standard input, then waits up to 10 s for the process to
					// exit before killing it.
					process.StandardInput.WriteLine();
					if (!process.WaitForExit(10000))
						process.Kill();
				}
			}
		}
	}
}
