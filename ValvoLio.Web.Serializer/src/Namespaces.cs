// Namespaces the serializer imports that hold no type it uses.
namespace Vision.Common.Tags
{
}

namespace Vision.Tiers.Presentation.Envelope
{
}

namespace Vision.Tiers.Presentation.Indexes
{
}

namespace Vision.Tiers.Presentation.Queries
{
}
