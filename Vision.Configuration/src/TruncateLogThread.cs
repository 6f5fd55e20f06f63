/*
 * Runs BTApllication.ShrinkTransactionLog and reports progress through TruncateLogEvent: Starting
 * first, then Ended on success or EndedWithErrors carrying the caught exception. StartThread runs
 * Start on a new thread, so handlers are then invoked on that worker thread. Calling Start
 * directly runs everything on the caller's thread.
 */
using System;
using Vision.Tiers.Business;

namespace Vision.Configuration
{
    class TruncateLogThread
    {
        #region events
        public enum TruncateLogEventEnum
        {
            Starting,
            Ended,
            EndedWithErrors
        }
        public delegate void TruncateLogAction_EventHandler(object sender, TruncateLogEventArgs e);
        /// <summary>
        /// EX is null except for EndedWithErrors.
        /// </summary>
        public class TruncateLogEventArgs : EventArgs
        {
            private TruncateLogEventEnum _E;
            private Exception _EX;
            public TruncateLogEventEnum Action { get { return _E; } }
            public Exception EX { get { return _EX; } }
            public TruncateLogEventArgs(TruncateLogEventEnum E, Exception EX)
            {
                _EX = EX;
                _E = E;
            }
        }
        public event TruncateLogAction_EventHandler TruncateLogEvent;
        #endregion
        public void StartThread()
        {
            System.Threading.Thread objThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Start));
            objThread.Start();
        }
        public void Start()
        {
            FireEvent(TruncateLogEventEnum.Starting);
            try
            {
                // If this throws, Ended is skipped and EndedWithErrors is raised instead; an
                // exception from an Ended handler is also caught and reported as EndedWithErrors.
                BTApllication.ShrinkTransactionLog();

                FireEvent(TruncateLogEventEnum.Ended);
            }
            catch (Exception ex)
            {
                FireEvent(TruncateLogEventEnum.EndedWithErrors, ex);
            }
        }

        #region Event
        private void FireEvent(TruncateLogEventEnum E)
        {
            TruncateLogEventArgs Arguments = new TruncateLogEventArgs(E, null);
            // Raising is skipped when nothing is subscribed.
            if (TruncateLogEvent != null)
                TruncateLogEvent(this, Arguments);
        }
        private void FireEvent(TruncateLogEventEnum E, Exception EX)
        {
            TruncateLogEventArgs Arguments = new TruncateLogEventArgs(E, EX);

            if (TruncateLogEvent != null)
                TruncateLogEvent(this, Arguments);
        }
        #endregion
    }
}
