using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Vision.Common.Enums;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Items;

namespace ValvoLio.OL.Addin.Tests
{
	/// <summary>
	/// Outlook as the add-in meets it: Alice's mailbox on the Exchange stand-in with a message the
	/// archive holds (archived as the Outlook example does it) and one it never archived; the web application on the fixture's ports (stubs/WebHost/start.sh), the Project
	/// Binder stand-in, and an explorer with both messages selected, on a thread of its own. Message
	/// boxes are closed and kept, and the desktop's opener keeps the files it is given.
	/// </summary>
	public class OutlookHost : IDisposable
	{
		public readonly string Word = "w" + Guid.NewGuid().ToString("N").Substring(0, 8);
		public readonly string Root = Path.Combine(Path.GetTempPath(), "vision-outlook-tests");
		public readonly List<string> MessageBoxes = new List<string>();
		public byte[] Archived, NotArchived;
		public Microsoft.Office.Interop.Outlook.Explorer Explorer;
		public ExchExtCallback Callback;
		private CSCSession _Session;
		private global::ProjectBinder.Server _ProjectBinder;

		public OutlookHost()
		{
			Console.SetOut(TextWriter.Null);
			string seed = Path.Combine(Root, Word);
			Directory.CreateDirectory(Path.Combine(seed, "alice", "Inbox"));
			foreach (string subject in new[] { "Budget", "Draft" })
				File.WriteAllText(Path.Combine(seed, "alice", "Inbox", subject + ".eml"), "From: Bob <bob@exchange.local>\r\nTo: Alice <alice@exchange.local>\r\n" +
					"Subject: " + subject + " " + Word + "\r\n\r\nThe " + subject + " " + Word + ".\r\n");
			Environment.SetEnvironmentVariable("EXCHANGE_MAPI_SEED", seed);
			Environment.SetEnvironmentVariable("WINDOWS_SIGNIN_ACCOUNT", "alice");
			File.WriteAllText(Path.Combine(Root, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + Path.Combine(Root, "opened") + "\n");
			Process.Start("chmod", "+x " + Path.Combine(Root, "xdg-open")).WaitForExit();
			Environment.SetEnvironmentVariable("PATH", Root + ":" + Environment.GetEnvironmentVariable("PATH"));

			_Session = new CSCSession();
			_Session.Logon("alice");
			CSCMsgStore store = _Session.OpenDefaultStore();
			CSCFolder inbox = store.Root.MailBox.Inbox;
			using (CSCMessageCollection contents = inbox.Messages(0))
				foreach (CSCMessage row in contents)
					if (((string)row.GetTagValue(PropTag.PR_SUBJECT_W, "")).StartsWith("Budget"))
						Archived = (byte[])row.GetTagValue(PropTag.PR_ENTRYID, null);
					else
						NotArchived = (byte[])row.GetTagValue(PropTag.PR_ENTRYID, null);
			global::Outlook.Program.Archive(inbox, Archived, (byte[])store.GetTagValue(PropTag.PR_RECORD_KEY, null), Root, Word);
			Host("stop");
			Host("");
			_ProjectBinder = new global::ProjectBinder.Server("http://127.0.0.1:8389/ProjectBinder/");

			ManualResetEvent ready = new ManualResetEvent(false);
			Thread outlook = new Thread(delegate ()
			{
				Explorer = new Microsoft.Office.Interop.Outlook.Explorer();
				Callback = new ExchExtCallback(Explorer, _Session.COMObject.COMPointer, store.COMObject.COMPointer, 12u << 16);
				Callback.Selection.Add(Archived);
				Callback.Selection.Add(NotArchived);
				System.Windows.Forms.Timer boxes = new System.Windows.Forms.Timer { Interval = 200 };
				boxes.Tick += delegate
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
					{
						MessageBoxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
						box.Close();
					}
				};
				boxes.Start();
				Explorer.Shown += delegate { ready.Set(); };
				Application.Run(Explorer);
			});
			outlook.IsBackground = true;
			outlook.Start();
			ready.WaitOne();
		}

		/// <summary>
		/// Runs on the explorer's thread, as Outlook's user does.
		/// </summary>
		public T Ui<T>(Func<T> action)
		{
			return (T)Explorer.Invoke(action);
		}

		public string[] Opened
		{
			get { return File.Exists(Path.Combine(Root, "opened")) ? File.ReadAllLines(Path.Combine(Root, "opened")) : new string[0]; }
		}

		/// <summary>
		/// Lets the windows work until the value is there or 20 seconds are up.
		/// </summary>
		public static T Wait<T>(Func<T> value) where T : class
		{
			return global::Outlook.Program.Wait(value, 20000);
		}

		public static Form Window(string title)
		{
			return Wait(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.EndsWith(title)));
		}

		/// <summary>
		/// The site on its own ports and folder; its searcher keeps the index it first read, so it is
		/// started afresh on this one.
		/// </summary>
		private void Host(string argument)
		{
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/WebHost/start.sh") + " " + argument);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.EnvironmentVariables["WEB_PORT"] = "8388";
			start.EnvironmentVariables["WEB_FASTCGI_PORT"] = "9388";
			start.EnvironmentVariables["WEB_STATE"] = Path.Combine(Path.GetTempPath(), "vision-web-outlook-tests");
			using (Process process = Process.Start(start))
			{
				process.StandardOutput.ReadToEnd();
				process.WaitForExit();
			}
		}

		public void Dispose()
		{
			Explorer.Invoke(new Action(Explorer.Close));
			_ProjectBinder.Dispose();
			Host("stop");
		}
	}
}
