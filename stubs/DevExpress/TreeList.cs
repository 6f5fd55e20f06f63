// Stand-in for the DevExpress WinForms suite (not served on NuGet): the data-bound TreeList over the
// WinForms TreeView. Records of the data source become nodes; a record whose ParentFieldName value
// equals another record's KeyFieldName value is shown under that record.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

	public class FocusedNodeChangedEventArgs : EventArgs
	{
		public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node)
		{
			OldNode = oldNode;
			Node = node;
		}

		public TreeListNode OldNode { get; private set; }
		public TreeListNode Node { get; private set; }
	}

	public class TreeListHitInfo
	{
		internal TreeListHitInfo(TreeListNode node)
		{
			Node = node;
		}

		public TreeListNode Node { get; private set; }
	}

	public class TreeListAppearanceCollection
	{
		public AppearanceObject FooterPanel { get; private set; } = new AppearanceObject();
	}

	/// <summary>
	/// A TreeView edits no cells and shows no column headers or indicator, so these are kept only.
	/// </summary>
	public class TreeListOptionsBehavior
	{
		public bool Editable { get; set; } = true;
		public bool ResizeNodes { get; set; } = true;
	}

	public class TreeListOptionsSelection
	{
		public bool EnableAppearanceFocusedCell { get; set; } = true;
	}

	public class TreeListOptionsView
	{
		public bool ShowColumns { get; set; } = true;
		public bool ShowFocusedFrame { get; set; } = true;
		public bool ShowIndicator { get; set; } = true;
	}

	public class TreeList : TreeView, ISupportInitialize
	{
		private object _DataSource;
		private string _KeyFieldName = "";
		private string _ParentFieldName = "";
		private int _LoadCount;
		private TreeListNode _FocusedNode;

		public TreeList()
		{
			Columns = new TreeListColumnCollection(this);
			HideSelection = false;
		}

		public event FocusedNodeChangedEventHandler FocusedNodeChanged;

		public TreeListColumnCollection Columns { get; private set; }
		public TreeListAppearanceCollection Appearance { get; private set; } = new TreeListAppearanceCollection();
		public TreeListOptionsBehavior OptionsBehavior { get; private set; } = new TreeListOptionsBehavior();
		public TreeListOptionsSelection OptionsSelection { get; private set; } = new TreeListOptionsSelection();
		public TreeListOptionsView OptionsView { get; private set; } = new TreeListOptionsView();

		public object DataSource
		{
			get{ return _DataSource;}
			set{ _DataSource = value; LoadNodes();}
		}

		public string KeyFieldName
		{
			get{ return _KeyFieldName;}
			set{ _KeyFieldName = value; LoadNodes();}
		}

		public string ParentFieldName
		{
			get{ return _ParentFieldName;}
			set{ _ParentFieldName = value; LoadNodes();}
		}

		/// <summary>
		/// This stub has no setter, unlike DevExpress, where setting FocusedNode focuses that node;
		/// here a node is focused through the TreeView's SelectedNode.
		/// </summary>
		public TreeListNode FocusedNode
		{
			get{ return SelectedNode as TreeListNode;}
		}

		public object GetDataRecordByNode(TreeListNode node)
		{
			return node != null ? node.Record : null;
		}

		public TreeListHitInfo CalcHitInfo(Point pt)
		{
			return new TreeListHitInfo(GetNodeAt(pt) as TreeListNode);
		}

		public void BeginUnboundLoad()
		{
			_LoadCount++;
		}

		public void EndUnboundLoad()
		{
			_LoadCount--;
			LoadNodes();
		}

		void ISupportInitialize.BeginInit()
		{
			BeginUnboundLoad();
		}

		void ISupportInitialize.EndInit()
		{
			EndUnboundLoad();
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			TreeListNode old = _FocusedNode;
			_FocusedNode = e.Node as TreeListNode;
			if(FocusedNodeChanged != null)
				FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(old, _FocusedNode));
		}

		/// <summary>
		/// Rebuilds the nodes from the data source and focuses the first one.
		/// </summary>
		internal void LoadNodes()
		{
			if(_LoadCount > 0)
				return;

			BeginUpdate();
			Nodes.Clear();
			_FocusedNode = null;
			Dictionary<object, TreeListNode> byKey = new Dictionary<object, TreeListNode>();
			List<KeyValuePair<TreeListNode, object>> parents = new List<KeyValuePair<TreeListNode, object>>();

			IListSource listSource = _DataSource as IListSource;
			IEnumerable records = listSource != null ? listSource.GetList() : _DataSource as IEnumerable;
			if(records != null)
			{
				foreach(object record in records)
				{
					TreeListNode node = new TreeListNode(record, NodeText(record));
					object key = GetValue(record, _KeyFieldName);
					if(key != null && !byKey.ContainsKey(key))
						byKey.Add(key, node);
					parents.Add(new KeyValuePair<TreeListNode, object>(node, GetValue(record, _ParentFieldName)));
				}
			}

			foreach(KeyValuePair<TreeListNode, object> pair in parents)
			{
				TreeListNode parent;
				if(pair.Value != null && byKey.TryGetValue(pair.Value, out parent) && parent != pair.Key)
					parent.Nodes.Add(pair.Key);
				else
					Nodes.Add(pair.Key);
			}
			EndUpdate();

			if(Nodes.Count > 0)
				SelectedNode = Nodes[0];
		}

		/// <summary>
		/// DevExpress shows each column in its own cell, while this stub gives each node one text:
		/// the values of the visible columns, ordered by VisibleIndex and joined by two spaces, so
		/// a column left at Visible false adds nothing.
		/// </summary>
		private string NodeText(object record)
		{
			List<TreeListColumn> shown = new List<TreeListColumn>();
			foreach(TreeListColumn column in Columns)
			{
				if(column.Visible)
					shown.Add(column);
			}
			shown.Sort(delegate(TreeListColumn a, TreeListColumn b) { return a.VisibleIndex.CompareTo(b.VisibleIndex); });
			return string.Join("  ", shown.ConvertAll(delegate(TreeListColumn c) { return Convert.ToString(GetValue(record, c.FieldName)); }).ToArray());
		}

		private static object GetValue(object record, string fieldName)
		{
			if(string.IsNullOrEmpty(fieldName))
				return null;
			PropertyDescriptor property = TypeDescriptor.GetProperties(record).Find(fieldName, true);
			return property != null ? property.GetValue(record) : null;
		}
	}
}

namespace DevExpress.XtraTreeList.Columns
{
	public class TreeListColumn
	{
		public string Caption { get; set; } = "";
		public string FieldName { get; set; } = "";
		public string Name { get; set; } = "";
		public bool Visible { get; set; }
		public int VisibleIndex { get; set; } = -1;
		public int Width { get; set; } = 75;
	}

	public class TreeListColumnCollection : Collection<TreeListColumn>
	{
		private TreeList _TreeList;

		internal TreeListColumnCollection(TreeList treeList)
		{
			_TreeList = treeList;
		}

		public void AddRange(TreeListColumn[] columns)
		{
			foreach(TreeListColumn column in columns)
				Add(column);
			_TreeList.LoadNodes();
		}
	}
}

namespace DevExpress.XtraTreeList.Nodes
{
	public class TreeListNode : TreeNode
	{
		internal TreeListNode(object record, string text) : base(text)
		{
			Record = record;
		}

		internal object Record { get; private set; }
	}
}
