// Namespaces the ad-hoc imports import that hold no type they use.
namespace Vision.Common.Exchange
{
}

namespace Vision.Exchange.Archiving.Items
{
}
