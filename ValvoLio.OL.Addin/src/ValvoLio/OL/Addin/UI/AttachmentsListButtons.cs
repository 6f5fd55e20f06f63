/*
 * Shows a message's attachments as a row of buttons in a flow panel and turns mouse and
 * context-menu actions on them into preview, open and save requests. Setup builds one
 * AttachmentTextPair per row that has neither a content ID nor a content location, wires its
 * events and sizes it by Style. A single left click raises Selecting and highlights the button at
 * once, then starts a timer set to the system double-click time; if no second click comes, the
 * tick records the button as _LastClicked and raises AttachmentClicked. A double click stops that
 * timer, restores the previous highlight, raises SelectionCancelled and opens the attachment. The
 * context menu acts on the button it stores in its Tag while opening.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using Vision.MAPI.Wrap.Common;
using ValvoLio.OL.Addin;
using ValvoLio.OL.Addin.Localization;
using Vision.Common;
using Vision.Common.Data;
using Vision.Common.Identifiers;
using Vision.Common.Enums;
using ValvoLio.OL.Addin.Data;
using ValvoLio.OL.Addin.UI;
using ValvoLio.OL.Addin.Net;
using DevExpress.XtraGrid.Columns;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Win32;

namespace ValvoLio.OL.Addin.UI
{
    public class AttachmentsListButtons : UserControl
    {
        #region Variables

        #region Private Variables

        /// <summary>
        /// Holds only the AttachmentTextPair buttons added by Setup; several loops cast every child
        /// to that type.
        /// </summary>
        private FlowLayoutPanel flowLayoutAttachments;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem previewToolStripPreview;
        private ToolStripMenuItem openToolStripMenuOpen;
        private ToolStripMenuItem saveAsToolStripMenuSaveAs;

        /// <summary>
        /// Button whose click completed the single-click delay; the highlight returns to it after a
        /// double click or after the context menu closes, and null means nothing is selected.
        /// </summary>
        private Control _LastClicked = null;
        /// <summary>
        /// Button under the mouse, or null after it leaves; preferred over the menu's source
        /// control when the context menu opens.
        /// </summary>
        private Control _LastMouseControlEntered = null;
        /// <summary>
        /// Tells ClickTimer_Tick whether it runs for a double click (open) or for a single click
        /// that outlived the double-click window (preview).
        /// </summary>
        private bool _DoubleClick = false;
        /// <summary>
        /// Its Tag carries the button that is waiting for the click to resolve.
        /// </summary>
        private Timer _ClickTimer = new Timer();

        /// <summary>
        /// Setup and the context menu read this, so it must be set before Setup for the widths to
        /// follow it.
        /// </summary>
        private MessagePreviewer.ViewStyle _ViewStyle = MessagePreviewer.ViewStyle.Standard;

        private IContainer components = null;

        #endregion

        #region Declarations

        /// <summary>
        /// The argument is true when no button has been selected (all highlights were cleared) and
        /// false when the highlight went back to _LastClicked.
        /// </summary>
        public delegate void SelectionCancelled_EventHandler(bool hide);
        public event SelectionCancelled_EventHandler SelectionCancelled;

        /// <summary>
        /// Raised at the start of a single click and when the context menu opens, before the
        /// highlight changes.
        /// </summary>
        public event EventHandler Selecting;
        /// <summary>
        /// Raised with the selected button as sender once a single click has not become a double
        /// click.
        /// </summary>
        public event EventHandler AttachmentClicked;

        #endregion

        #endregion

        #region Methods

        #region Constructor

        public AttachmentsListButtons()
        {
            InitializeComponent();

            previewToolStripPreview.Text = Localized.Sentence(Localized.Sentences.PreviewFile2);
            this.saveAsToolStripMenuSaveAs.Text = Localized.Sentence(Localized.Sentences.SaveFile);
            this.openToolStripMenuOpen.Text = Localized.Word(Localized.Words.Open);

            // With the interval equal to the system double-click time, the single-click action
            // waits just long enough for a second click to cancel it.
            _ClickTimer.Interval = SystemInformation.DoubleClickTime;
            _ClickTimer.Tick += new EventHandler(ClickTimer_Tick);
        }

        #endregion

        #region Event Handlers & Helpers

        #region ClickTimer_Tick

        /// <summary>
        /// Reached from the timer after a single click, or called directly by
        /// Button_MouseDoubleClick with _DoubleClick set.
        /// </summary>
        private void ClickTimer_Tick(Object sender, EventArgs e)
        {
            // Stops the timer so the tick runs once per click, not again each interval.
            _ClickTimer.Enabled = false;

            if (_DoubleClick)
            {
                // The double-click path leaves _LastClicked unchanged, so the highlight that
                // Button_MouseClick moved to this button goes back to the button previewed before.
                if (_LastClicked != null)
                {
                    FlipFocusColor(_LastClicked);

                    //Notify to hide the preview
                    if (null != SelectionCancelled)
                    {
                        SelectionCancelled(false);
                    }
                }
                else
                {
                    //Reset all context CEC control back colors to white
                    SetButtonBackColors(Color.White);

                    //Notify to hide the preview
                    if (null != SelectionCancelled)
                    {
                        // No earlier selection, so every button is reset to white and true is
                        // passed.
                        SelectionCancelled(true);
                    }
                }

                //Open the selected attachment
                openToolStripMenuOpen_Click((AttachmentTextPair)_ClickTimer.Tag, e);
            }
            else
            {
                //Set last clicked button
                _LastClicked = (AttachmentTextPair)_ClickTimer.Tag;

                //Set the focus
                _LastClicked.Focus();

                //Refresh the flow control
                this.Refresh();

                //Notify to preview the attachment
                if (null != AttachmentClicked)
                {
                    // Reached only after the double-click interval has passed without a second
                    // click.
                    AttachmentClicked(_LastClicked, e);
                }
            }
        }

        #endregion

        #region Button_MouseDoubleClick

        /// <summary>
        /// The second click of a pair arrives here; Button_MouseClick has already started the timer
        /// for the first.
        /// </summary>
        private void Button_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Clicks == 2 && e.Button == MouseButtons.Left)
            {
                // Stopping the timer first keeps the pending single-click tick, and its preview,
                // from firing after the open.
                _ClickTimer.Enabled = false;
                _DoubleClick = true;
                _ClickTimer.Tag = sender;
                // The tick is run at once, so the double-click action happens without waiting for
                // the interval.
                ClickTimer_Tick(sender, e);
            }
        }

        #endregion

        #region Button_MouseClick

        /// <summary>
        /// Handles only the first click of a left-button sequence; right clicks are left to the
        /// context menu.
        /// </summary>
        private void Button_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Clicks == 1 && e.Button == MouseButtons.Left)
            {
                _ClickTimer.Enabled = false;
                // Turning the timer off and then on restarts its countdown, so repeated clicks
                // each get a full double-click window.
                _ClickTimer.Enabled = true;
                _DoubleClick = false;
                _ClickTimer.Tag = sender;

                //Notify to select the attachment
                if (null != Selecting)
                {
                    Selecting(sender, e);
                }

                //Flip the focus color
                FlipFocusColor((Control)sender);

                //Refresh
                this.Refresh();
            }
        }

        #endregion

        #region Button_Previewing

        /// <summary>
        /// Clears the Preview flag on every other button when one starts previewing, leaving at
        /// most one flagged.
        /// </summary>
        private void Button_Previewing(object sender, EventArgs e)
        {
            foreach (AttachmentTextPair p in flowLayoutAttachments.Controls)
            {
                if (!p.Equals(sender))
                    p.Preview = false;
            }
        }

        #endregion

        #region Button_MouseLeave

        private void Button_MouseLeave(object sender, EventArgs e)
        {
            _LastMouseControlEntered = null;
        }

        #endregion

        #region Button_MouseEnter

        private void Button_MouseEnter(object sender, EventArgs e)
        {
            _LastMouseControlEntered = (Control)sender;
        }

        #endregion

        #region Clear

        public void Clear()
        {
            flowLayoutAttachments.Controls.Clear();
        }
        /// <summary>
        /// Forgets the selection so later tick and menu-close paths take the nothing-selected
        /// branch, and clears every Preview flag while recoloring.
        /// </summary>
        public void Clear(Color color)
        {
            _LastClicked = null;
            SetButtonBackColors(color);
        }

        #region SetButtonBackColors

        private void SetButtonBackColors(Color color)
        {
            foreach (AttachmentTextPair a in flowLayoutAttachments.Controls)
            {
                a.Preview = false;
                a.BackColor = color;
            }
        }

        #endregion

        #endregion

        #region FlipFocusColor

        /// <summary>
        /// Highlights sender in light blue and paints every other button white; sender is expected
        /// to be a child of the flow panel.
        /// </summary>
        public void FlipFocusColor(Control sender)
        {
            //Set the back color to indicate that it has focus
            sender.BackColor = Color.FromArgb(167, 205, 240);

            //Change the color back for all other controls
            foreach (AttachmentTextPair b in flowLayoutAttachments.Controls)
            {
                //If not the sender, reset color to white
                if (b != sender)
                    b.BackColor = Color.White;
            }

            // Redraws at once instead of waiting for the next paint message.
            flowLayoutAttachments.Refresh();
        }

        #endregion

        #region previewToolStripPreview_Click

        /// <summary>
        /// Simulates a single left click on the menu's target button, so a preview from the menu
        /// goes through the same timer delay and events as a mouse click.
        /// </summary>
        private void previewToolStripPreview_Click(object sender, System.EventArgs e)
        {
            Button_MouseClick(contextMenuStrip.Tag, new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0));
        }

        #endregion

        #region openToolStripMenuOpen_Click

        /// <summary>
        /// Sender is the menu, the Open item, or a button passed from the double-click path; the
        /// first two take the button from the menu's Tag. Attachment types other than by-value and
        /// embedded message do nothing.
        /// </summary>
        private void openToolStripMenuOpen_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try 
            {
                AttachmentTextPair attach = null;

                if (sender == contextMenuStrip)
                    attach = ((AttachmentTextPair)contextMenuStrip.Tag);
                else if (sender == openToolStripMenuOpen)
                    attach = ((AttachmentTextPair)contextMenuStrip.Tag);
                else
                    attach = (AttachmentTextPair)sender;

                // A by-value attachment is downloaded to a new temporary file that has the
                // attachment's extension, then shown.
                if (attach.Type == ATTACH.ATTACH_BYVALUE)
                {
                    // The filter selects the embedded-message rows that match this attachment's
                    // ID, message ID and store key, and each matching row is opened in turn.
                    AttachmentList.DownLoadAndShowAttachment((int)attach.Source.AttachmentID.Identifier, attach.Source.MessageID.Identifier, attach.Source.StoreKey, 
                        AppSettings.TemporaryFiles.New(attach.Extension), true, attach.DataSize, attach.WebService, this);
                }
                else if (attach.Type == ATTACH.ATTACH_EMBEDDED_MSG)
                {
                    //Open the Embedded Message DataSet
                    using (MessageDataSet ds = attach.WebService.OpenMessageDataSet(attach.Source.MessageID.Identifier, attach.Source.StoreKey))
                    {
                        //Create the search filter, making sure that we only want the row for the current attachment
                        string filter = String.Format(Common.o("SQBkAGUAbgB0AGkAZgBpAGUAcgAgAD0AIAAnAHsAMAB9ACcAIABBAE4ARAAgAE0AZQBzAHMAYQBnAGUASQBEACAAPQAgACcAewAxAH0AJwAgAEEATgBEACAAUwB0AG8AcgBlAEsAZQB5ACAAPQAgACcAewAyAH0AJwA="), (int)attach.Source.AttachmentID.Identifier,
                            (long)((MessageShortTermIdentifier)attach.Source).MessageID.Identifier, ((ShortTermIdentifier)attach.Source).StoreKey.ToString(Common.o("RAA=")));

                        //Search the table
                        DataRow[] rows = ((DataTable)ds.EmbeddedMessages).Select(filter);

                        //If we successfully searched the table then we should only have one row
                        for (int i = 0; i < rows.Length; i++)
                        {
                            // The row's embedded-message ID is used to load the message data,
                            // which AssembleMessage writes out and returns as a file path.
                            DataRow dr = rows[i];

                            //Get the user data set
                            IDataPage page = attach.WebService.OpenMessageIData((long)dr[Common.o("RQBtAGIAZQBkAGQAZQBkAE0AZQBzAHMAYQBnAGUASQBEAA==")], ((ShortTermIdentifier)attach.Source).StoreKey);

                            //Assemble the message and retrieve the file path
                            string path = MessageDownloadIndicator.AssembleMessage(page, attach.WebService);

                            // Set before the launch; the failure and empty-path branches put it
                            // back to false.
                            Common.WaitingForOpenItem = true;

                            // An empty path means nothing was assembled, so nothing is launched.
                            if (path != "")
                            {
                                ProcessStartInfo info = null;
                                Process myProcess = null;

                                try
                                {
                                    // Starting a bare file path lets the shell open it with the
                                    // application associated with its type.
                                    info = new ProcessStartInfo(path);

                                    //Create a new process to open the file with its associated application
                                    using (myProcess = new Process())
                                    {
                                        myProcess.StartInfo = info;
                                        // Disposing the Process object releases only its own
                                        // handle; the launched application keeps running.
                                        myProcess.Start();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Common.WaitingForOpenItem = false;
                                    System.Windows.Forms.MessageBox.Show(ex.Message);
                                }
                            }
                            else
                            {
                                Common.WaitingForOpenItem = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in resolving, downloading or opening is shown to the user and not
                // rethrown.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            // Runs after both success and a caught failure, so the wait cursor does not stay.
            this.Cursor = Cursors.Default;
        }

        #endregion

        #region contextMenuStrip_Opening

        /// <summary>
        /// Picks the target button, adjusts the menu items to it and saves it in the menu's Tag for
        /// the item handlers.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            //Notify to preview the attachment
            if (null != Selecting)
            {
                Selecting(sender, e);
            }

            //Get the CEC Control object: the one under the mouse, else the one the menu was opened on from the keyboard
            Control entered = _LastMouseControlEntered ?? contextMenuStrip.SourceControl;
            // The cast expects the menu to open over an attachment button.
            AttachmentTextPair acc = (AttachmentTextPair)entered;

            //Enable or disabled the Preview button item if it is already the preview item
            this.previewToolStripPreview.Enabled = (acc.Preview != true);

            //Hide the save as button for embedded messages
            this.saveAsToolStripMenuSaveAs.Visible = (acc.Type != ATTACH.ATTACH_EMBEDDED_MSG);

            //Check the view type
            if (this.Style == MessagePreviewer.ViewStyle.PreviewHandler)
                this.previewToolStripPreview.Visible = false;

            //Flip the colors
            FlipFocusColor(entered);

            //Set the control Tag to the CEC
            this.contextMenuStrip.Tag = entered;
        }

        #endregion

        #region saveAsToolStripMenuSaveAs_Click

        /// <summary>
        /// Acts on the button saved in the menu's Tag by contextMenuStrip_Opening.
        /// </summary>
        private void saveAsToolStripMenuSaveAs_Click(object sender, System.EventArgs e)
        {
            try
            {
                //Get the button and the attachment object
                AttachmentTextPair attach = (AttachmentTextPair)contextMenuStrip.Tag;

                //Download and save the attachment
                AttachmentList.DownLoadAndSaveAttachment((int)attach.Source.AttachmentID.Identifier, attach.Source.MessageID.Identifier, attach.Source.StoreKey,
                    attach.DataSize, attach.DisplayName, this, attach.WebService);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region contextMenuStrip_Closed

        /// <summary>
        /// Undoes the highlight the menu moved to its target, in the same way as the double-click
        /// path, but only when SelectionCancelled has a subscriber.
        /// </summary>
        private void contextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            //Check for a selection/preview moved
            if (null != SelectionCancelled)
            {
                //Check to see if we've clicked something
                if (_LastClicked != null)
                {
                    //Flip the colors back
                    FlipFocusColor(_LastClicked);

                    //Notify to hide the preview
                    SelectionCancelled(false);
                }
                else
                {
                    //Reset all context CEC control back colors to white
                    SetButtonBackColors(Color.White);

                    //Notify to hide the preview
                    SelectionCancelled(true);
                }
            }
        }

        #endregion

        #endregion

        #region Method API

        #region Setup

        /// <summary>
        /// Setup the CEC control and attachments
        /// </summary>
        /// <param name="list"></param>
        /// <param name="parent"></param>
        /// <param name="webService"></param>
        internal void Setup(List<SSRow> list, DataRow parent, IWebService webService)
        {
            // Buttons from any earlier Setup are removed first, so the call replaces the list and
            // does not add to it.
            flowLayoutAttachments.Controls.Clear();

            //Get the required amount of x-width needed
            List<Control> cList = new List<Control>();
            int width = 0;

            //Add all attachments to the list
            foreach (SSRow r in list)
            {
                // Rows that carry a content ID or content location are skipped, so
                // HasViewableAttachments counts only the rest.
                AttachmentTextPair pair = new AttachmentTextPair(r, parent, false, Style, webService);
                if (pair.ContentID == "" && pair.ContentLocation == "")
                {
                    pair.MouseEnter += new EventHandler(Button_MouseEnter);
                    pair.MouseLeave += new EventHandler(Button_MouseLeave);
                    pair.Previewing += new EventHandler(Button_Previewing);
                    pair.MouseDoubleClick += new MouseEventHandler(Button_MouseDoubleClick);
                    pair.ContextMenuStrip = contextMenuStrip;
                    pair.Height = 20;
                    // AutoSize is on while measuring so PreferredSize reflects each button's
                    // content.
                    pair.AutoSize = true;
                    pair.MouseClick += new MouseEventHandler(Button_MouseClick);
                    cList.Add(pair);
                    // Keeps the largest preferred width. For widths 80 and 120 the Standard style
                    // gives both buttons 120, while other styles give 77 and 117.
                    width = (pair.PreferredSize.Width > width) ? pair.PreferredSize.Width : width;
                }
            }

            //Set each controls x-width
            foreach (Control c in cList)
            {
                int myWidth = c.PreferredSize.Width;
                // AutoSize is switched off so the width set next is not overridden by the content
                // size.
                c.AutoSize = false;

                //Standard style uses the max width needed
                if (Style == MessagePreviewer.ViewStyle.Standard)
                    c.Width = width;
                else
                    c.Width = myWidth - 3;
            }

            //Add all the controls in the collection
            flowLayoutAttachments.Controls.AddRange(cList.ToArray());
        }

        #endregion

        #region Style

        public MessagePreviewer.ViewStyle Style
        {
            get { return _ViewStyle; } 
            set { _ViewStyle = value; }
        }

        #endregion

        #region MeasureHeight

        /// <summary>
        /// Measure the height the flow layout panel needs
        /// </summary>
        public int MeasureHeight
        {
            // Asks the panel how tall it must be at its current width, with 26 minus the panel's
            // vertical margins as the starting height.
            get
            {
                //Use the panel width and the icon box height minus the margins
                Size p = new Size(flowLayoutAttachments.Width, 
                    26 - flowLayoutAttachments.Margin.Top - flowLayoutAttachments.Margin.Bottom);

                //Get the ideal size of the control with this info
                Size size = flowLayoutAttachments.GetPreferredSize(p);
                return size.Height;
            }
        }

        /// <summary>
        /// Rounds the measured height up to one, two or three rows of 26 pixels. A measure of 40
        /// gives 52, while 100 is held at 78, and the panel's AutoScroll handles the overflow.
        /// </summary>
        public int PreferedHeight
        {
            get
            {
                //Get the max height 
                int height = 26;

                //Get the height of all the attachments
                int aHeight = MeasureHeight;

                //Adjust if need be
                if (aHeight <= height)
                    aHeight = height;
                else if (aHeight <= height * 2)
                    aHeight = height * 2;
                else
                    aHeight = height * 3;

                return aHeight;
            }
        }

        #endregion

        #region HasViewableAttachments

        /// <summary>
        /// Indicates whether or not this control has any attachments to view
        /// </summary>
        internal bool HasViewableAttachments
        {
            // True when Setup kept at least one attachment.
            get { return (flowLayoutAttachments.Controls.Count > 0); }
        }

        #endregion

        #endregion

        #region Designer

        /// <summary>
        /// The components container owns the context menu, so disposing it releases the menu as
        /// well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The fixed item texts set here are replaced by localized texts in the constructor, which
        /// runs after this.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutAttachments = new System.Windows.Forms.FlowLayoutPanel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.previewToolStripPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutAttachments
            // 
            this.flowLayoutAttachments.AutoScroll = true;
            this.flowLayoutAttachments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutAttachments.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutAttachments.Name = Common.o("ZgBsAG8AdwBMAGEAeQBvAHUAdABBAHQAdABhAGMAaABtAGUAbgB0AHMA");
            this.flowLayoutAttachments.Size = new System.Drawing.Size(150, 150);
            this.flowLayoutAttachments.TabIndex = 0;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.previewToolStripPreview,
                this.openToolStripMenuOpen,
                this.saveAsToolStripMenuSaveAs});
            this.contextMenuStrip.Name = Common.o("");
            this.contextMenuStrip.Size = new System.Drawing.Size(153, 92);
            this.contextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenuStrip_Closed);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // previewToolStripPreview
            // 
            this.previewToolStripPreview.Name = Common.o("cAByAGUAdgBpAGUAdwBUAG8AbwBsAFMAdAByAGkAcABQAHIAZQB2AGkAZQB3AA==");
            this.previewToolStripPreview.Size = new System.Drawing.Size(152, 22);
            this.previewToolStripPreview.Text = Common.o("UAByAGUAdgBpAGUAdwA=");
            this.previewToolStripPreview.Click += new System.EventHandler(this.previewToolStripPreview_Click);
            // 
            // openToolStripMenuOpen
            // 
            this.openToolStripMenuOpen.Name = Common.o("bwBwAGUAbgBUAG8AbwBsAFMAdAByAGkAcABNAGUAbgB1AE8AcABlAG4A");
            this.openToolStripMenuOpen.Size = new System.Drawing.Size(152, 22);
            this.openToolStripMenuOpen.Text = Common.o("TwBwAGUAbgA=");
            this.openToolStripMenuOpen.Click += new System.EventHandler(this.openToolStripMenuOpen_Click);
            // 
            // saveAsToolStripMenuSaveAs
            // 
            this.saveAsToolStripMenuSaveAs.Name = Common.o("cwBhAHYAZQBBAHMAVABvAG8AbABTAHQAcgBpAHAATQBlAG4AdQBTAGEAdgBlAEEAcwA=");
            this.saveAsToolStripMenuSaveAs.Size = new System.Drawing.Size(152, 22);
            this.saveAsToolStripMenuSaveAs.Text = Common.o("UwBhAHYAZQAgAGEAcwA=");
            this.saveAsToolStripMenuSaveAs.Click += new System.EventHandler(this.saveAsToolStripMenuSaveAs_Click);
            // 
            // AttachmentsListButtons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutAttachments);
            this.Name = Common.o("");
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
