/*
 * Text lookup that returns a control's Text property, or a given string, unchanged.
 */
using System.Windows.Forms;

namespace Vision.Configuration {
    class Localized {
        public Localized() {
        }
        public static string GetText(Control control) {
            return control.Text;
        }
        /// <summary>
        /// Passes the given string straight back.
        /// </summary>
        public static string GetText(string text) {
            return text;
        }
    }
}
