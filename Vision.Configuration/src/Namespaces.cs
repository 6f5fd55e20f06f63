// Namespaces the console imports that hold no type it uses.
namespace Vision.Content.Management
{
}

namespace Vision.Management
{
}

namespace Vision.Tiers.Business.Search
{
}

namespace Vision.Tiers.Business.Administration
{
}

namespace Vision.Tiers.Business.CLR
{
}

namespace Vision.Tiers.Business.Accounts
{
}

namespace Vision.Tiers.Presentation.Controller
{
}

namespace Vision.Common.Storage.Filter
{
}

namespace Vision.Common.Logging
{
}

namespace Vision.Common.Configuration
{
}

namespace Vision.Common.Files
{
}

namespace Vision.Common.Search
{
}

namespace Vision.Common.Security
{
}

namespace ValvoLio.Management.ID
{
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
}

namespace DevExpress.XtraGrid.Views.Layout
{
}

namespace DevExpress.XtraGrid.Repository
{
}
