// Namespaces the service imports that hold no type it uses.
namespace Vision.MAPI.Common
{
}

namespace Vision.MAPI.Seamonkey
{
}

namespace Vision.MAPI.Wrap.Common.Exchange.Module
{
}

namespace Vision.MAPI.Wrap.Client.Exchange.Module
{
}

namespace Vision.Common.Archiving
{
}

namespace Vision.Common.Calendar
{
}

namespace Vision.Common.Database
{
}

namespace Vision.Common.Exchange
{
}

namespace Vision.Common.Utilities
{
}

namespace Vision.Exchange.Archiving.Calendar
{
}

namespace Vision.Tiers.Business.BPArchiving
{
}

namespace Vision.Tiers.Presentation.PrPProperties.PrPSetup
{
}
