/*
 * Maps enum keys to fixed English texts: sentences and words come from dictionaries, and periods
 * come from an array indexed by the enum's integer value. Two localizer subclasses send the
 * DevExpress editor and grid strings through the same tables, so those controls show the add-in's
 * wording. Every member of both enums declared here has an entry, so Sentence and Word find a text
 * for any declared key. A new member must be given a text as well, or its lookup throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using ValvoLio.OL.Addin.UI;

namespace ValvoLio.OL.Addin.Localization
{
    /// <summary>
    /// The texts the add-in shows.
    /// </summary>
    static class Localized
    {
        internal enum Sentences
        {
            InitializingValvoLio,
            PreviewFile2,
            SaveFile,
            DownloadingAttachment,
            ItemsSent,
            NameOfNewProject,
            GroupByColumn
        }

        internal enum Words
        {
            Open,
            Rows,
            Search,
            Favorites,
            ProjectBinder,
            Messages,
            Attachments,
            Text,
            In,
            Extension,
            From,
            To,
            Sent,
            After,
            Before,
            Clear,
            Stop,
            Subject,
            Body,
            SubjectAndBody,
            Received,
            Version,
            Owner,
            Folder,
            Size,
            Type,
            Name,
            NewProject,
            NewSubProject,
            Delete,
            AddToFavorites,
            RemoveFromFavorites,
            SendSelectedItems,
            OK,
            Cancel
        }

        /// <summary>
        /// ItemsSent is a format string with two placeholders; formatting it with 3 and a project
        /// name gives "3 item(s) sent to" followed by that name.
        /// </summary>
        private static readonly Dictionary<Sentences, string> SentenceTexts = new Dictionary<Sentences, string>
        {
            { Sentences.InitializingValvoLio, "Initializing ValvoLio..." },
            { Sentences.PreviewFile2, "Preview file" },
            { Sentences.SaveFile, "Save file as..." },
            { Sentences.DownloadingAttachment, "Downloading the attachment..." },
            { Sentences.ItemsSent, "{0} item(s) sent to {1}." },
            { Sentences.NameOfNewProject, "Name of a new project:" },
            { Sentences.GroupByColumn, "Drag a column header here to group by that column" }
        };

        private static readonly Dictionary<Words, string> WordTexts = new Dictionary<Words, string>
        {
            { Words.Open, "Open" }, { Words.Rows, "Rows" }, { Words.Search, "Search" }, { Words.Favorites, "Favorites" },
            { Words.ProjectBinder, "Project Binder" }, { Words.Messages, "Messages" }, { Words.Attachments, "Attachments" },
            { Words.Text, "Text" }, { Words.In, "In" }, { Words.Extension, "Extension" }, { Words.From, "From" }, { Words.To, "To" },
            { Words.Sent, "Sent" }, { Words.After, "After" }, { Words.Before, "Before" }, { Words.Clear, "Clear" }, { Words.Stop, "Stop" },
            { Words.Subject, "Subject" }, { Words.Body, "Body" }, { Words.SubjectAndBody, "Subject and body" }, { Words.Received, "Received" },
            { Words.Version, "Version" }, { Words.Owner, "Owner" }, { Words.Folder, "Folder" }, { Words.Size, "Size" }, { Words.Type, "Type" },
            { Words.Name, "Name" }, { Words.NewProject, "New project" }, { Words.NewSubProject, "New sub project" }, { Words.Delete, "Delete" },
            { Words.AddToFavorites, "Add to favorites" }, { Words.RemoveFromFavorites, "Remove from favorites" },
            { Words.SendSelectedItems, "Send selected items" }, { Words.OK, "OK" }, { Words.Cancel, "Cancel" }
        };

        /// <summary>
        /// Period indexes this array by the enum's integer value, so value 0 gets "Any time" and
        /// value 9 gets "In the last year". A value outside 0 to 9 throws IndexOutOfRangeException,
        /// and the order here must follow PeriodType's values.
        /// </summary>
        private static readonly string[] PeriodTexts =
        {
            "Any time", "Today", "Since yesterday", "In the last 2 days", "In the last 3 days", "In the last week",
            "In the last month", "In the last 3 months", "In the last 6 months", "In the last year"
        };

        internal static string Sentence(Sentences sentence)
        {
            return SentenceTexts[sentence];
        }

        internal static string Word(Words word)
        {
            return WordTexts[word];
        }

        /// <summary>
        /// Casting to int ties each period to its array position rather than to a keyed entry.
        /// </summary>
        internal static string Period(Period.PeriodType period)
        {
            return PeriodTexts[(int)period];
        }
    }

    /// <summary>
    /// The editors' texts in the add-in's language.
    /// </summary>
    class CustomLocalizer : DevExpress.XtraEditors.Controls.Localizer
    {
        /// <summary>
        /// Cancel maps to the Cancel text; every other editor string id, whatever it is, gets "OK".
        /// </summary>
        public override string GetLocalizedString(DevExpress.XtraEditors.Controls.StringId id)
        {
            return Localized.Word(id == DevExpress.XtraEditors.Controls.StringId.Cancel ? Localized.Words.Cancel : Localized.Words.OK);
        }
    }

    /// <summary>
    /// The grids' texts in the add-in's language.
    /// </summary>
    class CustomGridLocalizer : DevExpress.XtraGrid.Localization.GridLocalizer
    {
        /// <summary>
        /// Every grid string id gets the group-panel hint, so any other grid text the control asks
        /// for shows that same sentence.
        /// </summary>
        public override string GetLocalizedString(DevExpress.XtraGrid.Localization.GridStringId id)
        {
            return Localized.Sentence(Localized.Sentences.GroupByColumn);
        }
    }
}
