/*
 * Builds a dialog for editing extension alias pairs, each stored as one lowercase "original:alias"
 * string in a list box. The constructor fills the list from the given array. Add builds a pair
 * from the two text boxes, and Delete splits the selected pair back into them. Every change to the
 * list sets the list box's Tag to true. Callers read the pairs through ToArray or ToString, and
 * Escape closes the form because KeyPreview lets the form see key presses first.
 */
namespace Vision.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ExtensionAliases : Form
    {
        private Button cmdIndexingAlternativeExtensionAdd;
        private Button cmdIndexingAlternativeExtensionRemove;
        private IContainer components = null;
        private Label label11;
        private Label label12;
        private ListBox lstIndexingAlternativeExtensions;
        private TextBox txtIndexingExtensionAlternative;
        private TextBox txtIndexingExtensionOriginal;

        public ExtensionAliases(string[] values)
        {
            this.InitializeComponent();
            this.lstIndexingAlternativeExtensions.Items.AddRange(values);
        }

        private void cmdIndexingAlternativeExtensionAdd_Click(object sender, EventArgs e)
        {
            if ((this.txtIndexingExtensionOriginal.Text != "") && (this.txtIndexingExtensionAlternative.Text != ""))
            {
                // Both parts are trimmed, joined with a colon and lowercased, so " TXT " and "Doc"
                // give "txt:doc".
                string item = string.Format("{0}:{1}", this.txtIndexingExtensionOriginal.Text.Trim(), this.txtIndexingExtensionAlternative.Text.Trim()).ToLower();
                // An existing pair is not added again, but both boxes are cleared either way.
                if (!this.lstIndexingAlternativeExtensions.Items.Contains(item))
                {
                    this.lstIndexingAlternativeExtensions.Tag = true;
                    // This list is not sorted, so the new pair goes to the end and is selected
                    // there.
                    int index = this.lstIndexingAlternativeExtensions.Items.Add(item);
                    this.lstIndexingAlternativeExtensions.SelectedIndex = index;
                }
                this.txtIndexingExtensionOriginal.Text = "";
                this.txtIndexingExtensionAlternative.Text = "";
            }
        }

        private void cmdIndexingAlternativeExtensionRemove_Click(object sender, EventArgs e)
        {
            if (this.lstIndexingAlternativeExtensions.SelectedItem != null)
            {
                this.lstIndexingAlternativeExtensions.Tag = true;
                char[] separator = ":".ToCharArray();
                // Splitting on colons puts the original at index 0 and the alias at index 1; any
                // parts after a further colon are not put back into the boxes.
                string[] strArray = this.lstIndexingAlternativeExtensions.SelectedItem.ToString().Split(separator);
                this.lstIndexingAlternativeExtensions.Items.RemoveAt(this.lstIndexingAlternativeExtensions.SelectedIndex);
                if (strArray.Length > 0)
                {
                    this.txtIndexingExtensionOriginal.Text = strArray[0];
                }
                if (strArray.Length > 1)
                {
                    this.txtIndexingExtensionAlternative.Text = strArray[1];
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ExtensionAliases_Closing(object sender, CancelEventArgs e)
        {
            // Clearing both boxes on close leaves only the list's pairs behind.
            this.txtIndexingExtensionAlternative.Text = "";
            this.txtIndexingExtensionOriginal.Text = "";
        }

        private void ExtensionAliases_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\x001b')
            {
                base.Close();
            }
        }

        private void InitializeComponent()
        {
            this.label12 = new Label();
            this.txtIndexingExtensionAlternative = new TextBox();
            this.label11 = new Label();
            this.txtIndexingExtensionOriginal = new TextBox();
            this.lstIndexingAlternativeExtensions = new ListBox();
            this.cmdIndexingAlternativeExtensionAdd = new Button();
            this.cmdIndexingAlternativeExtensionRemove = new Button();
            base.SuspendLayout();
            this.label12.Location = new Point(0x68, 8);
            this.label12.Name = "label12";
            this.label12.Size = new Size(80, 0x10);
            this.label12.TabIndex = 0x16;
            this.label12.Text = "Alias";
            this.txtIndexingExtensionAlternative.Location = new Point(0x68, 0x18);
            this.txtIndexingExtensionAlternative.Name = "txtIndexingExtensionAlternative";
            this.txtIndexingExtensionAlternative.Size = new Size(80, 0x14);
            this.txtIndexingExtensionAlternative.TabIndex = 1;
            this.txtIndexingExtensionAlternative.Text = "";
            this.label11.Location = new Point(8, 8);
            this.label11.Name = "label11";
            this.label11.Size = new Size(0x40, 0x10);
            this.label11.TabIndex = 20;
            this.label11.Text = "Original";
            this.txtIndexingExtensionOriginal.Location = new Point(8, 0x18);
            this.txtIndexingExtensionOriginal.Name = "txtIndexingExtensionOriginal";
            this.txtIndexingExtensionOriginal.Size = new Size(80, 0x14);
            this.txtIndexingExtensionOriginal.TabIndex = 0;
            this.txtIndexingExtensionOriginal.Text = "";
            this.lstIndexingAlternativeExtensions.Dock = DockStyle.Bottom;
            this.lstIndexingAlternativeExtensions.Location = new Point(0, 0x57);
            this.lstIndexingAlternativeExtensions.Name = "lstIndexingAlternativeExtensions";
            this.lstIndexingAlternativeExtensions.Size = new Size(0xc2, 0x79);
            this.lstIndexingAlternativeExtensions.TabIndex = 0x17;
            this.cmdIndexingAlternativeExtensionAdd.BackColor = SystemColors.Control;
            this.cmdIndexingAlternativeExtensionAdd.Location = new Point(80, 0x38);
            this.cmdIndexingAlternativeExtensionAdd.Name = "cmdIndexingAlternativeExtensionAdd";
            this.cmdIndexingAlternativeExtensionAdd.Size = new Size(0x30, 0x17);
            this.cmdIndexingAlternativeExtensionAdd.TabIndex = 2;
            this.cmdIndexingAlternativeExtensionAdd.Text = "Add";
            this.cmdIndexingAlternativeExtensionAdd.Click += new EventHandler(this.cmdIndexingAlternativeExtensionAdd_Click);
            this.cmdIndexingAlternativeExtensionRemove.BackColor = SystemColors.Control;
            this.cmdIndexingAlternativeExtensionRemove.Location = new Point(0x88, 0x38);
            this.cmdIndexingAlternativeExtensionRemove.Name = "cmdIndexingAlternativeExtensionRemove";
            this.cmdIndexingAlternativeExtensionRemove.Size = new Size(0x30, 0x17);
            this.cmdIndexingAlternativeExtensionRemove.TabIndex = 3;
            this.cmdIndexingAlternativeExtensionRemove.Text = "Delete";
            this.cmdIndexingAlternativeExtensionRemove.Click += new EventHandler(this.cmdIndexingAlternativeExtensionRemove_Click);
            base.AutoScaleBaseSize = new Size(5, 13);
            this.BackColor = Color.FromArgb(0xf7, 0xf5, 0xf1);
            base.ClientSize = new Size(0xc2, 0xd0);
            base.Controls.Add(this.cmdIndexingAlternativeExtensionAdd);
            base.Controls.Add(this.cmdIndexingAlternativeExtensionRemove);
            base.Controls.Add(this.lstIndexingAlternativeExtensions);
            base.Controls.Add(this.label12);
            base.Controls.Add(this.txtIndexingExtensionAlternative);
            base.Controls.Add(this.label11);
            base.Controls.Add(this.txtIndexingExtensionOriginal);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.KeyPreview = true;
            base.Name = "ExtensionAliases";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Extension aliases";
            base.Closing += new CancelEventHandler(this.ExtensionAliases_Closing);
            base.KeyPress += new KeyPressEventHandler(this.ExtensionAliases_KeyPress);
            base.ResumeLayout(false);
        }

        public string[] ToArray()
        {
            // Copies the pairs in list order, which is the order they were added.
            string[] array = new string[this.lstIndexingAlternativeExtensions.Items.Count];
            this.lstIndexingAlternativeExtensions.Items.CopyTo(array, 0);
            return array;
        }

        public override string ToString()
        {
            string str = "";
            // Joins the pairs with semicolons in list order, so two pairs give "txt:doc;htm:html",
            // and an empty list gives an empty string.
            foreach (string extension in this.lstIndexingAlternativeExtensions.Items)
            {
                if (str.Length > 0)
                {
                    str = str + ";";
                }
                str = str + extension;
            }
            return str;
        }
    }
}
