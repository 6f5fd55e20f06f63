/*
 * Outcome codes for running a command: success, duplicate, too big or read-only.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum CommandExecuteStatus
    {
        Succes = 0,
        Duplicate = 1,
        TooBig = 2,
        ReadOnly = 3,
    }
}
