// The native types that the wrapper's pointer fields and native declarations name. They stay opaque:
// a pointer to one holds a GCHandle of the stand-in object (see ExchangeMAPI.Mapi32).
internal struct IUnknown
{
}

internal struct IMalloc
{
}

internal struct IMAPISession
{
}

internal struct _MSGSESS
{
}

internal struct CCExchangeImportContentsChangesWrap
{
}

internal struct CCExchangeImportHierarchyChangesWrap
{
}
