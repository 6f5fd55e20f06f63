using System.Threading;

namespace Vision.Common.Threading
{
	/// <summary>
	/// Work that runs on a thread of its own. Stop only asks it to end: Run checks StopRequested
	/// and returns.
	/// </summary>
	public abstract class ThreadBase
	{
		private Thread _Thread;
		private volatile bool _StopRequested;

		public bool StopRequested
		{
			get { return _StopRequested; }
		}

		public bool IsAlive
		{
			get { return _Thread != null && _Thread.IsAlive; }
		}

		public void Start()
		{
			_StopRequested = false;
			_Thread = new Thread(new ThreadStart(Run));
			_Thread.IsBackground = true;
			_Thread.Start();
		}

		public void Stop()
		{
			_StopRequested = true;
		}

		protected abstract void Run();
	}
}
