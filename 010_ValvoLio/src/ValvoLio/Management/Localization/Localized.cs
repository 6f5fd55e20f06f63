using System.Collections.Generic;

namespace ValvoLio.Management.Localization
{
    internal static class Localized
    {
        internal enum TextString
        {
            SQLServer_CurrentUserIsNotSysAdminOnServer,
            SQLServer_DataBaseSettingUser
        }

        private static readonly Dictionary<TextString, string> Texts = new Dictionary<TextString, string>
        {
            { TextString.SQLServer_CurrentUserIsNotSysAdminOnServer, "The current user {0} is no system administrator on the SQL Server {1}." },
            { TextString.SQLServer_DataBaseSettingUser, "Setting the user {0} as owner of the database {1}." }
        };

        internal static string GetText(TextString text)
        {
            return Texts[text];
        }
    }
}
