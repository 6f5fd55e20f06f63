/*
 * Builds a small dialog for editing a list of excluded message class strings. The constructor
 * fills the list box from the given array. Add moves the text box value into the list, and Delete
 * moves the selected item back into the text box. Callers read the result through ToArray or
 * ToString. Closing clears only the text box, so the list keeps its contents. Escape closes the
 * form from any control, because KeyPreview sends key presses to the form first.
 */
namespace Vision.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ExcludeMessageClasses : Form
    {
        private Button cmdExchangeMessageClassAdd;
        private Button cmdExchangeMessageClassRemove;
        private IContainer components = null;
        private ListBox lstExchangeMessageClassExlude;
        private TextBox txtExchangeMessageClass;

        public ExcludeMessageClasses(string[] values)
        {
            this.InitializeComponent();
            this.lstExchangeMessageClassExlude.Items.AddRange(values);
        }

        private void AllowedMessageClasses_Load(object sender, EventArgs e)
        {
        }

        private void cmdExchangeMessageClassAdd_Click(object sender, EventArgs e)
        {
            if (this.txtExchangeMessageClass.Text != "")
            {
                // The list is sorted, so Add returns the item's sorted position, and that position
                // is then selected; duplicates are not checked here.
                int index = this.lstExchangeMessageClassExlude.Items.Add(this.txtExchangeMessageClass.Text);
                this.lstExchangeMessageClassExlude.SelectedIndex = index;
                this.txtExchangeMessageClass.Text = "";
            }
        }

        private void cmdExchangeMessageClassRemove_Click(object sender, EventArgs e)
        {
            if (this.lstExchangeMessageClassExlude.SelectedItem != null)
            {
                // The removed value goes back into the text box, where it can be edited and added
                // again.
                this.txtExchangeMessageClass.Text = this.lstExchangeMessageClassExlude.SelectedItem.ToString();
                this.lstExchangeMessageClassExlude.Items.RemoveAt(this.lstExchangeMessageClassExlude.SelectedIndex);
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

        private void ExcludeMessageClasses_Closing(object sender, CancelEventArgs e)
        {
            this.txtExchangeMessageClass.Text = "";
        }

        private void ExcludeMessageClasses_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 0x1B is Escape.
            if (e.KeyChar == '\x001b')
            {
                base.Close();
            }
        }

        private void InitializeComponent()
        {
            this.lstExchangeMessageClassExlude = new ListBox();
            this.cmdExchangeMessageClassAdd = new Button();
            this.cmdExchangeMessageClassRemove = new Button();
            this.txtExchangeMessageClass = new TextBox();
            base.SuspendLayout();
            this.lstExchangeMessageClassExlude.Dock = DockStyle.Bottom;
            this.lstExchangeMessageClassExlude.Location = new Point(0, 0x3d);
            this.lstExchangeMessageClassExlude.Name = "lstExchangeMessageClassExlude";
            this.lstExchangeMessageClassExlude.Size = new Size(0xc2, 0x93);
            this.lstExchangeMessageClassExlude.Sorted = true;
            this.lstExchangeMessageClassExlude.TabIndex = 0;
            this.cmdExchangeMessageClassAdd.BackColor = SystemColors.Control;
            this.cmdExchangeMessageClassAdd.Location = new Point(80, 0x20);
            this.cmdExchangeMessageClassAdd.Name = "cmdExchangeMessageClassAdd";
            this.cmdExchangeMessageClassAdd.Size = new Size(0x30, 0x17);
            this.cmdExchangeMessageClassAdd.TabIndex = 1;
            this.cmdExchangeMessageClassAdd.Text = "Add";
            this.cmdExchangeMessageClassAdd.Click += new EventHandler(this.cmdExchangeMessageClassAdd_Click);
            this.cmdExchangeMessageClassRemove.BackColor = SystemColors.Control;
            this.cmdExchangeMessageClassRemove.Location = new Point(0x88, 0x20);
            this.cmdExchangeMessageClassRemove.Name = "cmdExchangeMessageClassRemove";
            this.cmdExchangeMessageClassRemove.Size = new Size(0x30, 0x17);
            this.cmdExchangeMessageClassRemove.TabIndex = 2;
            this.cmdExchangeMessageClassRemove.Text = "Delete";
            this.cmdExchangeMessageClassRemove.Click += new EventHandler(this.cmdExchangeMessageClassRemove_Click);
            this.txtExchangeMessageClass.Location = new Point(8, 8);
            this.txtExchangeMessageClass.Name = "txtExchangeMessageClass";
            this.txtExchangeMessageClass.Size = new Size(0xb0, 0x14);
            this.txtExchangeMessageClass.TabIndex = 0;
            this.txtExchangeMessageClass.Text = "";
            base.AutoScaleBaseSize = new Size(5, 13);
            this.BackColor = Color.FromArgb(0xf7, 0xf5, 0xf1);
            base.ClientSize = new Size(0xc2, 0xd0);
            base.Controls.Add(this.txtExchangeMessageClass);
            base.Controls.Add(this.cmdExchangeMessageClassAdd);
            base.Controls.Add(this.cmdExchangeMessageClassRemove);
            base.Controls.Add(this.lstExchangeMessageClassExlude);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.KeyPreview = true;
            base.Name = "ExcludeMessageClasses";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Exclude message classes";
            base.Closing += new CancelEventHandler(this.ExcludeMessageClasses_Closing);
            base.KeyPress += new KeyPressEventHandler(this.ExcludeMessageClasses_KeyPress);
            base.Load += new EventHandler(this.AllowedMessageClasses_Load);
            base.ResumeLayout(false);
        }

        public string[] ToArray()
        {
            // Copies the items in their sorted display order.
            string[] array = new string[this.lstExchangeMessageClassExlude.Items.Count];
            this.lstExchangeMessageClassExlude.Items.CopyTo(array, 0);
            return array;
        }

        public override string ToString()
        {
            string str = "";
            // Joins the items with semicolons, so items a and b give "a;b", and an empty list
            // gives an empty string.
            foreach (string messageClass in this.lstExchangeMessageClassExlude.Items)
            {
                if (str.Length > 0)
                {
                    str = str + ";";
                }
                str = str + messageClass;
            }
            return str;
        }
    }
}
