/*
 * A dialog that shows a page in a browser above a strip of buttons and closes with OK or Cancel.
 * The browser's load-completed event and the check box's change event both call EnableOk. EnableOk
 * turns OK on once the final page has loaded and, when the check box is shown, while it is
 * checked. Closing any way other than OK can ask a yes/no question, and the dialog stays open on
 * No.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NSIS
{
    /// <summary>
    /// Shows a page such as the licence agreement. OK is enabled once the final page is shown and,
    /// with the check box, once it is checked; a button with an empty text is left out.
    /// </summary>
    public class HTMLViewer : Form
    {
        private WebBrowser _Browser = new WebBrowser();
        private FlowLayoutPanel _Buttons = new FlowLayoutPanel();
        private CheckBox _Confirm = new CheckBox();
        private Button _Ok;
        private string _FinalPage;
        private string _CancelConfirmText;
        /// <summary>
        /// Only ever goes from false to true, so going Back from the final page leaves OK enabled.
        /// </summary>
        private bool _FinalPageShown;
        private bool _ConfirmRequired;

        public HTMLViewer(string uri, string finalPage, string titleText, string okButtonText, bool showCancelButton,
            string cancelButtonText, string cancelConfirmText, bool showConfirmCheckBox, string confirmCheckBoxText,
            string backButtonText, string forwardButtonText, string printButtonText, string saveButtonText,
            int width, int height)
        {
            Text = titleText;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(width, height);
            _FinalPage = finalPage;
            _CancelConfirmText = cancelConfirmText;
            _ConfirmRequired = showConfirmCheckBox;

            _Buttons.Dock = DockStyle.Bottom;
            _Buttons.AutoSize = true;
            // The first control added sits at the right, so from right to left the strip reads
            // Cancel, OK, check box, Save, Print, Forward, Back.
            _Buttons.FlowDirection = FlowDirection.RightToLeft;
            Button cancel = AddButton(cancelButtonText, null);
            cancel.DialogResult = DialogResult.Cancel;
            // AddButton only hides a button with empty text; Cancel is also hidden when
            // showCancelButton is false.
            cancel.Visible = showCancelButton && cancelButtonText != "";
            _Ok = AddButton(okButtonText, null);
            _Ok.DialogResult = DialogResult.OK;
            // Stays disabled until EnableOk runs after a page finishes loading.
            _Ok.Enabled = false;
            _Confirm.Text = confirmCheckBoxText;
            _Confirm.AutoSize = true;
            _Confirm.Visible = showConfirmCheckBox;
            _Confirm.CheckedChanged += delegate { EnableOk(); };
            _Buttons.Controls.Add(_Confirm);
            AddButton(saveButtonText, delegate { _Browser.ShowSaveAsDialog(); });
            AddButton(printButtonText, delegate { _Browser.ShowPrintDialog(); });
            AddButton(forwardButtonText, delegate { _Browser.GoForward(); });
            AddButton(backButtonText, delegate { _Browser.GoBack(); });
            AcceptButton = _Ok;
            CancelButton = cancel;

            _Browser.Dock = DockStyle.Fill;
            _Browser.DocumentCompleted += delegate
            {
                // With _FinalPage "" the first loaded page counts; otherwise the URL's end is
                // compared ignoring case, so "END.HTML" matches a final page of "end.html".
                _FinalPageShown |= _FinalPage == "" || _Browser.Url.ToString().EndsWith(_FinalPage, StringComparison.OrdinalIgnoreCase);
                EnableOk();
            };
            // Docking follows the reverse of the order controls are added, so the strip takes the
            // bottom first and the browser fills what is left.
            Controls.Add(_Browser);
            Controls.Add(_Buttons);
            // Navigation starts only after the load handler is attached, so the first page's
            // completion is not missed.
            _Browser.Navigate(uri);
        }

        /// <summary>
        /// The button is added even with empty text, only hidden, and the button is returned so the
        /// caller can set its DialogResult.
        /// </summary>
        private Button AddButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Visible = text != "";
            if (click != null)
                button.Click += click;
            _Buttons.Controls.Add(button);
            return button;
        }

        private void EnableOk()
        {
            // For example, with the final page loaded and the check box required, OK is enabled
            // when the box is checked and disabled again when it is unchecked.
            _Ok.Enabled = _FinalPageShown && (!_ConfirmRequired || _Confirm.Checked);
        }

        /// <summary>
        /// Cancelling, by button or by closing the window, asks first when a question was given.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A result other than OK covers the Cancel button and closing from the title bar.
            if (DialogResult != DialogResult.OK && _CancelConfirmText != ""
                && MessageBox.Show(this, _CancelConfirmText, Text, MessageBoxButtons.YesNo) == DialogResult.No)
            {
                e.Cancel = true;
            }
            // Runs after e.Cancel is set, so FormClosing subscribers see whether the close was
            // refused.
            base.OnFormClosing(e);
        }
    }
}
