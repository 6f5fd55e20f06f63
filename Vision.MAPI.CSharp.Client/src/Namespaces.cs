// Namespaces the client imports that hold no type it uses.
namespace Vision.MAPI.Wrap.Client.Exceptions
{
}

namespace Vision.MAPI.Wrap.Common.Exceptions
{
}

namespace Vision.Common.Classes
{
}
