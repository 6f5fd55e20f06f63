// Stand-in for the Project Binder's web service (Project.asmx, not in this repository): the SOAP
// operations of the project proxy that the Outlook add-in calls, served over HTTP on the address it
// is started with, for one user, with the projects kept in memory. A page (DataPage) holds an
// uncompressed XML data set: "project" rows (Identifier, ParentIdentifier, Name, Comments,
// MessageCount), or "item" rows (SourceKey, Imported, Error) for an import.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace ProjectBinder
{
	public class Server : IDisposable
	{
		private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private static readonly XNamespace Ns = "http://valvolio.com/webservices/projectbinder";

		private readonly HttpListener _Listener = new HttpListener();
		private readonly List<Project> _Projects = new List<Project>();
		private int _LastID;

		private class Project
		{
			public int ID, ParentID;
			public string Name, Comments;
			public bool Favorite;
			public List<byte[]> Items = new List<byte[]>();
		}

		/// <summary>
		/// Serves on the prefix, e.g. http://127.0.0.1:8089/ProjectBinder/ (Project.asmx below it).
		/// </summary>
		public Server(string prefix)
		{
			_Listener.Prefixes.Add(prefix);
			_Listener.Start();
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Serve()
		{
			while (_Listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _Listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				XElement answer;
				try
				{
					XElement operation = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
					lock (_Projects)
						answer = new XElement(Ns + (operation.Name.LocalName + "Response"), Call(operation));
				}
				catch (Exception e)
				{
					context.Response.StatusCode = 500;
					answer = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message));
				}
				byte[] body = Encoding.UTF8.GetBytes(new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
					new XElement(Soap + "Body", answer))).ToString());
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		/// <summary>
		/// The operation's result element, null for an operation without result.
		/// </summary>
		private XElement Call(XElement operation)
		{
			string name = operation.Name.LocalName;
			Func<string, string> arg = a => (string)operation.Element(Ns + a);
			switch (name)
			{
				case "CreateMainProject":
				case "CreateProject":
					int parentID = name == "CreateProject" ? int.Parse(arg("parentProjectID")) : 0;
					if (parentID != 0)
						Find(parentID);
					Project project = new Project { ID = ++_LastID, ParentID = parentID, Name = arg("name"), Comments = arg("comments") ?? "",
						Favorite = bool.Parse(arg("addToFavorites")) };
					_Projects.Add(project);
					return Page(name, Projects(project));
				case "GetProject1":
					return Page(name, Projects(Find(int.Parse(arg("projectID")))));
				case "GetMainProjects":
					return Page(name, Projects(_Projects.Where(p => p.ParentID == 0).ToArray()));
				case "GetProjects":
					return Page(name, Projects(_Projects.Where(p => p.ParentID == int.Parse(arg("parentProjectID"))).ToArray()));
				case "GetFavorites":
					return Page(name, Projects(_Projects.Where(p => p.Favorite).ToArray()));
				case "AddToFavorites":
				case "RemoveFromFavorites":
					Find(int.Parse(arg("projectID"))).Favorite = name == "AddToFavorites";
					return null;
				case "RemoveProject":
					Remove(Find(int.Parse(arg("projectID"))));
					return null;
				case "ImportExchangeItems":
					return Page(name, Import(Find(int.Parse(arg("projectID"))), operation.Element(Ns + "items")));
				default:
					throw new NotSupportedException("No operation " + name);
			}
		}

		private Project Find(int id)
		{
			Project project = _Projects.FirstOrDefault(p => p.ID == id);
			if (project == null)
				throw new ArgumentException("Project " + id + " not found");
			return project;
		}

		private void Remove(Project project)
		{
			foreach (Project child in _Projects.Where(p => p.ParentID == project.ID).ToArray())
				Remove(child);
			_Projects.Remove(project);
		}

		/// <summary>
		/// An item is known by its source key: one without is refused, one the project has is kept once.
		/// </summary>
		private XElement Import(Project project, XElement items)
		{
			XElement result = new XElement("import");
			foreach (XElement item in items.Elements())
			{
				string key = (string)item.Element(Ns + "SourceKey");
				byte[] sourceKey = string.IsNullOrEmpty(key) ? null : Convert.FromBase64String(key);
				string error = sourceKey == null ? "The item has no source key." : project.Items.Any(k => k.SequenceEqual(sourceKey)) ? "The item is in the project already." : "";
				if (error == "")
					project.Items.Add(sourceKey);
				result.Add(new XElement("item", new XElement("SourceKey", key), new XElement("Imported", error == ""), new XElement("Error", error)));
			}
			return result;
		}

		private static XElement Projects(params Project[] projects)
		{
			return new XElement("projects", projects.Select(p => new XElement("project", new XElement("Identifier", p.ID),
				new XElement("ParentIdentifier", p.ParentID), new XElement("Name", p.Name), new XElement("Comments", p.Comments),
				new XElement("MessageCount", p.Items.Count))));
		}

		private static XElement Page(string operation, XElement data)
		{
			return new XElement(Ns + (operation + "Result"), new XElement(Ns + "Page", Convert.ToBase64String(Encoding.UTF8.GetBytes(data.ToString()))),
				new XElement(Ns + "Compression", "None"), new XElement(Ns + "Encoding", 0));
		}

		public void Dispose()
		{
			_Listener.Close();
		}
	}
}
