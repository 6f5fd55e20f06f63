// Namespaces the web application imports that hold no type it uses.
namespace Vision.Content.Indexing.Search
{
}

namespace Vision.Tiers.Application.API
{
}

namespace Vision.Tiers.Presentation.Users
{
}

namespace Vision.Tiers.Versioning
{
}

namespace Vision.Common.Configuration
{
}

namespace Vision.Common.Caching
{
}

namespace Vision.Common.Polling
{
}

namespace Vision.Common.Security
{
}

namespace Vision.Common.Storage.IO
{
}

namespace Vision.Common.FileFormat
{
}
