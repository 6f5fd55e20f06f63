// Namespaces the archiving imports that hold no type it uses.
namespace Vision.MAPI.CSharp.Client.Components
{
}

namespace Vision.Tiers.Business.Search
{
}

namespace Vision.Tiers.Data.Collections
{
}
