/*
 * Looks up a Windows service by name and reports whether it exists, its status and its display
 * name. The constructor reads the service's status and keeps the controller only if that read does
 * not throw. Status and Name fall back to "Not found" and the given name when no controller is
 * kept.
 */
using System;
using System.ServiceProcess;

namespace Vision.Tiers.Presentation.Application
{
	#region PTWin32Service...
	public class PTWin32Service : IDisposable
	{
		#region Fields...
		private string _Name = "";
		private ServiceController _ServiceController = null;
		#endregion
		#region Properties...
		#region Found...
		public bool Found
		{
			get
			{
				if(_ServiceController != null)
				{
					return true;
				}
				return false;
			}
		}
		#endregion
		#region Status...
		public string Status
		{
			get
			{
				if(Found)
				{
					return _ServiceController.Status.ToString();
				}
				else
				{
					return "Not found";
				}
			}
		}
		#endregion
		#region Name...
		public string Name
		{
			get
			{
				if(Found)
				{
					return _ServiceController.DisplayName;
				}
				else
				{
					return _Name;
				}
			}
		}
		#endregion
		#endregion
		#region Constructors...
		internal PTWin32Service(string name)
		{
			_Name = name;
			ServiceController controller = new ServiceController(name);
			try
			{
				// Ok, make sure it exists...
				controller.Status.ToString();
				// Reached only when reading Status succeeded; otherwise the field stays null and
				// Found is false.
				_ServiceController = controller;
			}
			catch{}
		}
		~PTWin32Service()
		{
		}
		#endregion
		#region Dispose...
		public void Dispose()
		{
			lock(this)
			{
				if(_ServiceController != null)
				{
					_ServiceController.Dispose();
					// Clearing the field makes a repeated Dispose do nothing and makes Found
					// report false afterwards.
					_ServiceController = null;
				}
			}
		}
		#endregion
	}
	#endregion
}
