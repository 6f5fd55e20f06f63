/*
 * Mailbox management environments numbered 1 and 2; the default value 0 matches no member.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum EnabledMBXManagementEnvironments
    {
        ActiveDirectory = 1,
        Exchange55 = 2,
    }
}
