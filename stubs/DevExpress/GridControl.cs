// Stand-in for the DevExpress WinForms suite (not served on NuGet): GridControl over the WinForms
// DataGridView, with a footer strip under it. Its main view (GridView) maps its columns, options and
// events onto the DataGridView.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
	public enum ColumnSortMode
	{
		Default,
		Value,
		DisplayText,
		Custom
	}

	/// <summary>
	/// Detail levels are kept only: the DataGridView shows the main level.
	/// </summary>
	public class GridLevelNode
	{
		public string RelationName { get; set; } = "";
		public BaseView LevelTemplate { get; set; }
		public GridLevelNodeCollection Nodes { get; private set; } = new GridLevelNodeCollection();
	}

	public class GridLevelNodeCollection : Collection<GridLevelNode>
	{
		public void AddRange(GridLevelNode[] nodes)
		{
			foreach(GridLevelNode node in nodes)
				Add(node);
		}
	}

	public class GridLevelTree
	{
		public GridLevelNodeCollection Nodes { get; private set; } = new GridLevelNodeCollection();
	}

	public class ViewRepositoryCollection : Collection<BaseView>
	{
		public void AddRange(BaseView[] views)
		{
			foreach(BaseView view in views)
				Add(view);
		}
	}

	/// <summary>
	/// Kept only: the grid shows no navigator of its own.
	/// </summary>
	public class ControlNavigator
	{
		public string Name { get; set; } = "";
	}

	public class GridControl : Control, ISupportInitialize
	{
		public const int InvalidRowHandle = int.MinValue;

		private DataGridView _Grid = new DataGridView();
		private Panel _Footer = new Panel();
		private object _DataSource;
		private string _DataMember = "";
		private BaseView _MainView;

		public GridControl()
		{
			_Grid.Dock = DockStyle.Fill;
			_Grid.AutoGenerateColumns = false;
			_Grid.AllowUserToAddRows = false;
			_Grid.AllowUserToDeleteRows = false;
			_Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			_Grid.MultiSelect = false;
			_Grid.BackgroundColor = SystemColors.Window;
			_Footer.Dock = DockStyle.Bottom;
			_Footer.Height = Control.DefaultFont.Height + 8;
			_Footer.Visible = false;
			Controls.Add(_Grid);
			Controls.Add(_Footer);
			_Grid.MouseDown += delegate(object sender, MouseEventArgs e) { OnMouseDown(e); };
		}

		internal DataGridView Grid
		{
			get{ return _Grid;}
		}

		internal Panel Footer
		{
			get{ return _Footer;}
		}

		public object DataSource
		{
			get{ return _DataSource;}
			set
			{
				_DataSource = value;
				Bind();
				if(DataSourceChanged != null)
					DataSourceChanged(this, EventArgs.Empty);
			}
		}

		public string DataMember
		{
			get{ return _DataMember;}
			set
			{
				_DataMember = value ?? "";
				Bind();
			}
		}

		/// <summary>
		/// The data member when the source has it (a table of a data set, a list property); a list
		/// without it is shown itself.
		/// </summary>
		internal string BoundMember(object dataSource)
		{
			return dataSource != null && _DataMember != "" && ListBindingHelper.GetListItemProperties(dataSource).Find(_DataMember, true) != null ? _DataMember : "";
		}

		public BaseView MainView
		{
			get{ return _MainView;}
			set
			{
				_MainView = value;
				if(value != null)
					value.GridControl = this;
			}
		}

		public ViewRepositoryCollection ViewCollection { get; private set; } = new ViewRepositoryCollection();
		public GridLevelTree LevelTree { get; private set; } = new GridLevelTree();
		public UserLookAndFeel LookAndFeel { get; private set; } = new UserLookAndFeel();
		public ControlNavigator EmbeddedNavigator { get; private set; } = new ControlNavigator();

		public event EventHandler DataSourceChanged;

		protected override void OnContextMenuChanged(EventArgs e)
		{
			base.OnContextMenuChanged(e);
			_Grid.ContextMenu = ContextMenu;
		}

		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			base.OnContextMenuStripChanged(e);
			_Grid.ContextMenuStrip = ContextMenuStrip;
		}

		public void BeginUpdate()
		{
			_Grid.SuspendLayout();
		}

		public void EndUpdate()
		{
			_Grid.ResumeLayout();
			_Grid.Invalidate();
			_Footer.Invalidate();
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			Bind();
		}

		internal void Bind()
		{
			if(_MainView != null)
				_MainView.Bind(_DataSource);
			else
			{
				_Grid.DataMember = BoundMember(_DataSource);
				_Grid.DataSource = _DataSource;
			}
		}
	}
}
