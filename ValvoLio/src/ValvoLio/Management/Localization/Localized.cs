/*
 * Maps each setup and SQL Server message key to an English format string and returns it unfilled,
 * so the caller substitutes the {0} and {1} placeholders. Each of the ten enum members has exactly
 * one dictionary entry.
 */
using System.Collections.Generic;

namespace ValvoLio.Management.Localization
{
    internal static class Localized
    {
        /// <summary>
        /// A member added here needs a matching dictionary entry, or GetText throws for it.
        /// </summary>
        internal enum TextString
        {
            SQLServer_CurrentUserIsNotSysAdminOnServer,
            SQLServer_DataBaseSettingUser,
            Setup_CreatingDatabase,
            Setup_WritingSettings,
            Setup_RegisteringService,
            Setup_StartingService,
            Setup_StoppingService,
            Setup_RemovingService,
            Setup_CreatingWebSite,
            Setup_RemovingWebSite
        }

        /// <summary>
        /// Three texts take two arguments: user and server, user and database, and database and
        /// server; the rest take one.
        /// </summary>
        private static readonly Dictionary<TextString, string> Texts = new Dictionary<TextString, string>
        {
            { TextString.SQLServer_CurrentUserIsNotSysAdminOnServer, "The current user {0} is no system administrator on the SQL Server {1}." },
            { TextString.SQLServer_DataBaseSettingUser, "Setting the user {0} as owner of the database {1}." },
            { TextString.Setup_CreatingDatabase, "Creating the database {0} on the SQL Server {1}." },
            { TextString.Setup_WritingSettings, "Writing the settings into the database {0}." },
            { TextString.Setup_RegisteringService, "Registering the service {0}." },
            { TextString.Setup_StartingService, "Starting the service {0}." },
            { TextString.Setup_StoppingService, "Stopping the service {0}." },
            { TextString.Setup_RemovingService, "Removing the service {0}." },
            { TextString.Setup_CreatingWebSite, "Creating the web site {0}." },
            { TextString.Setup_RemovingWebSite, "Removing the web site {0}." }
        };

        internal static string GetText(TextString text)
        {
            // The indexer throws KeyNotFoundException for a key with no entry instead of returning
            // null.
            return Texts[text];
        }
    }
}
