// Namespaces the presentation tier imports that hold no type it uses.
namespace Vision.Tiers.Presentation.Site.Front
{
}

namespace Vision.Tiers.Presentation.Sidebar
{
}

namespace Vision.Tiers.Presentation.Release
{
}

namespace Vision.Tiers.Presentation.Journals
{
}

namespace Vision.Tiers.Presentation.Query
{
}

namespace Vision.Tiers.Presentation.Events
{
}

namespace Vision.Tiers.Presentation.Interface.Message
{
}

namespace Vision.Tiers.Presentation.Interface.Item.Store
{
}

namespace Vision.Tiers.Presentation.Interface.Item.Folder
{
}

namespace Vision.Tiers.Base.Constants
{
}

namespace Vision.Tiers.Business.Revision
{
}

namespace Vision.Tiers.Business.Messages.Query
{
}

namespace Vision.Security
{
}

namespace Vision.Content.Indexing.Search.MatchingEngine
{
}

namespace Vision.Common.FileFormats
{
}

namespace Vision.Common.Security
{
}

namespace Vision.Common.ItemTraits
{
}

namespace Vision.Common.Interfaces
{
}

namespace Vision.Common.Text
{
}

namespace Vision.Common.TNEF
{
}

namespace Vision.Common.Session
{
}

namespace Vision.Common.Messages
{
}

namespace Vision.Common.MAPI
{
}

namespace Vision.Common.Collections
{
}
