/*
 * Attaches the add-in to one Outlook explorer. The constructor captures a UI synchronization
 * context, wires a BackgroundWorker and runs Initialize. Initialize starts the worker, deletes
 * existing command bars whose trimmed name matches the add-in's shared name (ignoring case), and
 * adds a new temporary top bar at a saved position. It then has ExplorerCommandBarWrap fill that
 * bar through RealLoad; PreLoad is not called. The worker only posts work back to the UI context,
 * which builds and closes two search windows. Dispose saves the bar position before disposing the
 * wrapper and the base object.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.ComponentModel;

namespace ValvoLio.OL.Addin
{
    //************************************************
    //
    //        Exchange Explorer Extention Object
    //
    //************************************************
    class ExplorerExchExtObject : ComObjectBase
    {
        private OutlookExtCallback _ExchangeCallback = null;
        /// <summary>
        /// Set only when Initialize reaches the point of creating the bar; it is cleared after a
        /// successful Dispose.
        /// </summary>
        private ExplorerCommandBarWrap _CommandBar = null;
        private BackgroundWorker _BackGroundWorker = new BackgroundWorker();
        private System.Threading.SynchronizationContext _UiContext = null;

        //---------------------------------------
        //        Constructor      
        //---------------------------------------
        public ExplorerExchExtObject(Outlook.Explorer explorer, OutlookExtCallback exchangeCallback)
            : base(explorer)
        {
            this._ExchangeCallback = exchangeCallback;
            // If the constructing thread has no current context, a new
            // WindowsFormsSynchronizationContext is used instead, and the worker's posted code
            // runs through whichever context was chosen.
            this._UiContext = System.Threading.SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            _BackGroundWorker.DoWork += new DoWorkEventHandler(BackGroundWorker_DoWork);
            _BackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackGroundWorker_RunWorkerCompleted);
            // The handlers must be attached before this call, because Initialize starts the worker
            // straight away.
            Initialize();
        }
        //---------------------------------------
        //  exchExt events
        //---------------------------------------
        private void Initialize()
        {
            CommandBars commandBars = ((Outlook.Explorer)this.ComObject).CommandBars;
            try
            {
                //------------------------------------------
                //              Toolbar
                //------------------------------------------
                _BackGroundWorker.RunWorkerAsync();
                // Every enumerated bar is released after the name check, whether or not it was
                // deleted.
                foreach (CommandBar cmdBar in commandBars)
                {
                    if (!string.IsNullOrEmpty(cmdBar.Name) && cmdBar.Name.Trim().ToLower() == Connect.SharedAddinName.ToLower())
                    {
                        cmdBar.Delete();
                    }
                    Release(cmdBar);
                }
                System.GC.Collect();

                // The final true makes the bar temporary. The bar object is passed to the wrapper
                // and is not released here.
                CommandBar bar = (CommandBar)commandBars.Add(Connect.SharedAddinName, MsoBarPosition.msoBarTop, Type.Missing, true);
                int top = -1;
                int left = -1;
                int row = -1;
                // A value of -1 means no saved position. The row is applied on its own, but top
                // and left are applied only as a pair, so top 40 with left -1 leaves the default
                // placement.
                Setup.GetCommandBarPosition(false, out top, out left, out row);
                if (row > -1)
                {
                    bar.RowIndex = row;
                }
                if (top > -1 && left > -1)
                {
                    bar.Top = top;
                    bar.Left = left;
                }
                // The bar stays hidden until RealLoad has added its buttons and sets Visible to
                // true.
                bar.Visible = false;
                _CommandBar = new ExplorerCommandBarWrap(bar, (Outlook.Explorer)this.ComObject, this._ExchangeCallback);
                _CommandBar.RealLoad();
            }
            catch (Exception ex)
            {
                // The error is shown and not rethrown, so the constructor still completes.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                if (_CommandBar != null)
                {
                    _CommandBar.Dispose();
                }
            }
            finally
            {
                // Only the CommandBars collection is released; the new bar belongs to the wrapper.
                Release(commandBars);
            }
        }
        /// <summary>
        /// Nothing happens on completion; DoWork returns as soon as it has posted its work.
        /// </summary>
        private void BackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        private void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a worker thread. Post queues the delegate on the UI context and
            // returns at once, so the windows are built on the UI thread.
            _UiContext.Post(delegate(object state)
            {
                try
                {
                    // Builds and closes two throwaway search windows on the UI thread so later
                    // opens are faster; any failure is ignored.
                    SearchWindow searchWindow = new SearchWindow((Outlook.Explorer)this.ComObject, this._ExchangeCallback);
                    try
                    {
                        searchWindow.Close();
                    }
                    finally
                    {
                        if (searchWindow != null)
                        {
                            ((IDisposable)searchWindow).Dispose();
                        }
                    }
                    searchWindow = new SearchWindow((Outlook.Explorer)this.ComObject, this._ExchangeCallback);
                    try
                    {
                        searchWindow.Close();
                    }
                    finally
                    {
                        if (searchWindow != null)
                        {
                            ((IDisposable)searchWindow).Dispose();
                        }
                    }
                }
                catch
                {
                }
            }, null);
        }
        /// <summary>
        /// The position is read from the wrapper's bar before the wrapper is disposed. If this
        /// fails, a message is shown, _CommandBar keeps its value and base.Dispose still runs.
        /// </summary>
        public override void Dispose()
        {
            if (this._CommandBar != null)
            {
                try
                {
                    CommandBar cmdBar = (CommandBar)_CommandBar.ComObject;
                    // The false argument matches the one passed to GetCommandBarPosition in
                    // Initialize, so the saved position is read back there.
                    Setup.SaveCommandBarPosition(cmdBar, false);
                    this._CommandBar.Dispose();
                    this._CommandBar = null;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
            base.Dispose();
        }
    }
}
