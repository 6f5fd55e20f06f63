/*
 * Manages the add-in's command bar in an Outlook explorer. PreLoad adds a disabled placeholder
 * caption and shows the bar. RealLoad adds three caption buttons (search, favourites, project
 * tree), each wrapped in a ButtonWrap together with its click handler. The search and favourites
 * windows are kept in fields, reused on later clicks and rebuilt once their WindowClosing flag is
 * set. The project tree opens a fresh window on every click. Dispose closes the kept windows,
 * disposes the button wrappers and then the base COM object.
 */
using System;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using ValvoLio.OL.Addin.COM;
using ValvoLio.OL.Addin.ProjectBinder;
using ValvoLio.OL.Addin.Localization;

namespace ValvoLio.OL.Addin
{
    class ExplorerCommandBarWrap : ComObjectBase
    {
        /// <summary>
        /// The handler delegates are held in fields so each lives as long as this wrapper rather
        /// than only for the RealLoad call.
        /// </summary>
        private _CommandBarButtonEvents_ClickEventHandler SearchClick;
        private _CommandBarButtonEvents_ClickEventHandler FavoritesClick;
        private _CommandBarButtonEvents_ClickEventHandler PBTreeClick;
        private OutlookExtCallback _CallBack = null;
        private Outlook.Explorer _Explorer = null;
        /// <summary>
        /// Null until the first favourites click; it is replaced by a new window when the current
        /// one reports WindowClosing.
        /// </summary>
        private Favorites2 _Favorites = null;
        private SearchWindow _Search = null;
        private ButtonWrap _CmdSearchWindow = null;
        private ButtonWrap _CmdFavorites = null;
        private ButtonWrap _CmdPBTree = null;
        /// <summary>
        /// The bar becomes the base COM object, and the explorer and callback are passed on to
        /// every window this bar opens.
        /// </summary>
        internal ExplorerCommandBarWrap(Microsoft.Office.Core.CommandBar bar, Outlook.Explorer explorer, OutlookExtCallback callBack)
            : base(bar)
        {
            this._CallBack = callBack;
            this._Explorer = explorer;
        }
        /// <summary>
        /// Only the Controls collection is released in finally; the placeholder button stays on the
        /// bar. Any error is rethrown after that release.
        /// </summary>
        public void PreLoad()
        {
            CommandBarControls cmdBarControls = null;
            try
            {
                cmdBarControls = ((Microsoft.Office.Core.CommandBar)this.ComObject).Controls;
                // The last argument marks the button as temporary, the same as the real buttons
                // added in AddButton.
                CommandBarButton loading = (CommandBarButton)(object)cmdBarControls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
                loading.Style = MsoButtonStyle.msoButtonCaption;
                loading.Caption = Localized.Sentence(Localized.Sentences.InitializingValvoLio);
                loading.Enabled = false;
                ((Microsoft.Office.Core.CommandBar)this.ComObject).Visible = true;
            }
            catch
            {
                throw;
            }
            finally
            {
                Release(cmdBarControls);
            }
        }
        /// <summary>
        /// Builds the search, favourites and project tree buttons with their click handlers and shows
        /// the bar.
        /// </summary>
        public void RealLoad()
        {
            CommandBarControls cmdBarControls = null;
            try
            {
                cmdBarControls = ((Microsoft.Office.Core.CommandBar)this.ComObject).Controls;
                SearchClick = new _CommandBarButtonEvents_ClickEventHandler(SearchWindow_Click);
                FavoritesClick = new _CommandBarButtonEvents_ClickEventHandler(FavoritesWindow_Click);
                PBTreeClick = new _CommandBarButtonEvents_ClickEventHandler(ProjectTreeWindow_Click);
                // Buttons are added in this order, so they appear as search, favourites and then
                // project binder.
                _CmdSearchWindow = new ButtonWrap(AddButton(cmdBarControls, Localized.Word(Localized.Words.Search)), SearchClick);
                _CmdFavorites = new ButtonWrap(AddButton(cmdBarControls, Localized.Word(Localized.Words.Favorites)), FavoritesClick);
                _CmdPBTree = new ButtonWrap(AddButton(cmdBarControls, Localized.Word(Localized.Words.ProjectBinder)), PBTreeClick);
                ((Microsoft.Office.Core.CommandBar)this.ComObject).Visible = true;
            }
            finally
            {
                Release(cmdBarControls);
            }
        }
        /// <summary>
        /// Appends a caption-only button to the given controls and returns it for the caller to
        /// wrap; it does not release the collection.
        /// </summary>
        private static CommandBarButton AddButton(CommandBarControls cmdBarControls, string caption)
        {
            // Temporary, as the loading button, so Office removes it when the session ends.
            CommandBarButton button = (CommandBarButton)(object)cmdBarControls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            button.Style = MsoButtonStyle.msoButtonCaption;
            button.Caption = caption;
            return button;
        }
        /// <summary>
        /// The window fields are closed but not cleared, while each button wrapper is disposed and
        /// nulled, so a second call skips the buttons. Project tree windows are not tracked and are
        /// not closed here.
        /// </summary>
        public override void Dispose()
        {
            if (_Search != null)
            {
                this._Search.Close();
            }
            if (_Favorites != null)
            {
                this._Favorites.Close();
            }
            if (_CmdSearchWindow != null)
            {
                this._CmdSearchWindow.Dispose();
                this._CmdSearchWindow = null;
            }
            if (_CmdFavorites != null)
            {
                this._CmdFavorites.Dispose();
                this._CmdFavorites = null;
            }
            if (_CmdPBTree != null)
            {
                this._CmdPBTree.Dispose();
                this._CmdPBTree = null;
            }
            base.Dispose();
        }
        /// <summary>
        /// The favourites window needs a ForegroundWindow built from the callback's window handle.
        /// If that has no CluedWindow, nothing opens and the ForegroundWindow is disposed here
        /// instead of being handed to Favorites2.
        /// </summary>
        private void FavoritesWindow_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (_Favorites == null)
                {
                    ForegroundWindow ofw = new ForegroundWindow(_CallBack.WindowHandle);
                    if (ofw.CluedWindow != null)
                    {
                        _Favorites = new Favorites2(ofw, _Explorer, _CallBack);
                        _Favorites.Show();
                    }
                    else
                    {
                        ofw.Dispose();
                    }
                }
                else
                {
                    // A window that is still open is shown again. One that is closing is dropped
                    // in favour of a new instance built the same way as on the first click.
                    if (!_Favorites.WindowClosing)
                    {
                        _Favorites.Show();
                    }
                    else
                    {
                        ForegroundWindow ofw = new ForegroundWindow(_CallBack.WindowHandle);
                        if (ofw.CluedWindow != null)
                        {
                            _Favorites = new Favorites2(ofw, _Explorer, _CallBack);
                            _Favorites.Show();
                        }
                        else
                        {
                            ofw.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_Search != null)
                {
                    _Search.Dispose();
                    _Search = null;
                }
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            // This is reached after success and after a handled error alike, because the catch
            // does not rethrow.
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Each click builds and shows a new ProjectBinder.Explorer, and no reference to it is
        /// kept.
        /// </summary>
        private void ProjectTreeWindow_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                ProjectBinder.Explorer pbExplorer = new ProjectBinder.Explorer(_Explorer, _CallBack);
                pbExplorer.Show();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// The first click creates and shows the window. Later clicks restore it from minimized and
        /// bring it forward, unless it is closing, in which case a new one replaces it.
        /// </summary>
        private void SearchWindow_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (_Search == null)
                {
                    _Search = new SearchWindow(_Explorer, _CallBack);
                    _Search.Activate();
                    _Search.Show();
                }
                else
                {
                    if (!_Search.WindowClosing)
                    {
                        if (_Search.WindowState == FormWindowState.Minimized)
                        {
                            _Search.WindowState = FormWindowState.Normal;
                        }
                        _Search.Activate();
                    }
                    else
                    {
                        _Search = new SearchWindow(_Explorer, _CallBack);
                        _Search.Activate();
                        _Search.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any error the window is disposed and cleared, so the next click starts with a
                // fresh instance.
                if (_Search != null)
                {
                    _Search.Dispose();
                    _Search = null;
                }
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            Cursor.Current = Cursors.Default;
        }
    }
}
