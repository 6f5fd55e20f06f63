namespace ValvoLio.OL.Addin.UI.Previewers
{
    /// <summary>
    /// A preview pane of the page.
    /// </summary>
    public interface IPreviewControl
    {
        /// <summary>
        /// Empties the pane.
        /// </summary>
        void NavigateBlank();
    }
}
