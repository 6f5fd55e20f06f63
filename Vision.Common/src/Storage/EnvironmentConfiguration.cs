/*
 * Kinds of directory environment: local or foreign, Active Directory or NT 4.0.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum EnvironmentConfiguration
    {
        ActiveDirectory = 0,
        ForeignActiveDirectory = 1,
        NT40 = 2,
        ForeignNT40 = 3,
    }
}
