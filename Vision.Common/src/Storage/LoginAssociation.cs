/*
 * How a login relates to an account; the second set of names aliases the first four values, so
 * External equals 2.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum LoginAssociation
    {
        Native = 0,
        Delegate = 1,
        ExternalAssociatedAccount = 2,
        SystemExternalAssociatedAccount = 3,
        Local = Native,
        Sender = Native,
        ExchangeDelegate = Delegate,
        External = ExternalAssociatedAccount,
        AuthorizationAndAutoSubscribe = SystemExternalAssociatedAccount,
    }
}
