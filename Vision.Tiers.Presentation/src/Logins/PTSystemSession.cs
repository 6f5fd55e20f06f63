/*
 * Abstract base for sessions of internal system accounts, passing the row and identifier through
 * unchanged.
 */
using System.Data;

namespace Vision.Tiers.Presentation.Logins
{
    public abstract class PTSystemSession : PTSession
    {
        internal PTSystemSession(DataRow row, Vision.Common.Identifier id) : 
                base(row, id)
        {
        }
    }
}
