// Stand-in for the DevExpress WinForms suite (not served on NuGet): the members the Outlook add-in
// names besides those of the other files: the look-up editor's repository item and the
// localizers, whose active instance gives the texts of the editors and the grid.
namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
	{
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum StringId
	{
		OK,
		Cancel
	}

	public class Localizer
	{
		private static Localizer _Active = new Localizer();

		public static Localizer Active
		{
			get{ return _Active;}
			set{ _Active = value ?? new Localizer();}
		}

		public virtual string GetLocalizedString(StringId id)
		{
			return id.ToString();
		}
	}
}

namespace DevExpress.XtraGrid.Localization
{
	public enum GridStringId
	{
		GridGroupPanelText
	}

	public class GridLocalizer
	{
		private static GridLocalizer _Active = new GridLocalizer();

		public static GridLocalizer Active
		{
			get{ return _Active;}
			set{ _Active = value ?? new GridLocalizer();}
		}

		public virtual string GetLocalizedString(GridStringId id)
		{
			return "Drag a column header here to group by that column";
		}
	}
}
