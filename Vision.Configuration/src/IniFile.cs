using System;
using System.Collections.Generic;
using System.IO;

namespace Vision.Configuration {
    /// <summary>
    /// Wrapper für ini-File
    /// </summary>
    class IniFile {
        // ini-File: Vorhandene Sektionen und Werte
        private Dictionary<string, Dictionary<string, string>> data;
        // Dateiname von ini-File
        private string inifile = "";

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inifile">Dateiname von inifile</param>
        public IniFile(string inifile) {
            this.inifile = inifile;
        }

        /// <summary>
        /// Liest einen Wert aus 
        /// </summary>
        /// <param name="Section">Adressierung über Section, ...</param>
        /// <param name="Key">Key Wert</param>
        /// <returns>Wert, der entsprechend gefunden wird</returns>
        public string IniReadValue(string Section, string Key) {
            // The file is parsed again on every call, so edits made outside this instance are
            // seen; the file must exist, or StreamReader throws.
            ReadData(); // Stellt sicher, daß die ini-File aktuell gelesen wird.

            string value = "";
            if (data.ContainsKey(Section) && data[Section].ContainsKey(Key)) {
                value = data[Section][Key];
            }
            // The dictionary is emptied after each access, so no cached data outlives a call.
            data.Clear();
            return value;
        }

        /// <summary>
        /// Schreibt einen Wert in ini-File
        /// </summary>
        /// <param name="Section">Sektion, in den der Wert geschrieben werden soll</param>
        /// <param name="Key">Wert-Key</param>
        /// <param name="Value">Wert</param>
        public void IniWriteValue(string Section, string Key, string Value) {
            // Empty keys and keys containing "=" are dropped silently, because ReadData would
            // split such a line at the first "=" and read back a different key.
            if (Key == "") {
                return;
            }
            if (Key.Contains("=")) {
                return;
            }
            
            if (File.Exists(inifile)) {
                ReadData(); // Stellt sicher, daß die ini-File aktuell gelesen wird.
            } else {
                data = new Dictionary<string, Dictionary<string, string>>();
            }

            if (data.ContainsKey(Section) && data[Section].ContainsKey(Key)) {
                data[Section][Key] = Value;
            } else if (data.ContainsKey(Section) && !data[Section].ContainsKey(Key)) {
                data[Section].Add(Key, Value);
            } else if (!data.ContainsKey(Section)) {
                Dictionary<string, string> newdata = new Dictionary<string, string>();
                newdata.Add(Key, Value);
                data.Add(Section, newdata);
            }

            // The whole file is rewritten from the parsed data, so comments, blank lines and
            // entries that ReadData skipped are lost.
            WriteData();
            data.Clear();
        }

        /// <summary>
        /// Liest Daten aus ini-File
        /// </summary>
        private void ReadData() {
            if (data != null) {
                data.Clear();
            } else {
                data = new Dictionary<string, Dictionary<string, string>>();
            }
            string actsection = null;
            Dictionary<string, string> actsectiondata = null;
            
            StreamReader sr = new StreamReader(inifile);
            while (!sr.EndOfStream) {
                string line = sr.ReadLine().Trim();
                // A header like "[a]b]" becomes section "ab", since every bracket is removed, not
                // just the outer pair.
                if (line.StartsWith("[")) {
                    // Section
                    string section = line.Replace("[", "").Replace("]", "").Trim();
                    // A repeated section header is not reopened: later lines still go to the
                    // section parsed before it.
                    if (!data.ContainsKey(section)) {
                        actsection = section;
                        actsectiondata = new Dictionary<string, string>();
                        data.Add(section, actsectiondata);
                    }
                } else if (line.Contains("=")) {
                    int x = line.IndexOf("=");
                    string name = line.Substring(0, x).Trim();
                    // A line with an empty value, such as "key=", is skipped, so writing an empty
                    // value does not survive the next read.
                    if ((name.Length > 0) && (line.Length > (x + 1))) {
                        string value = line.Substring(x + 1).Trim();
                        // Entries before the first section header are ignored.
                        if (actsection != null && actsectiondata != null) {
                            if (!data[actsection].ContainsKey(name)) {
                                data[actsection].Add(name, value);
                            } else {
                                // For a duplicated key, the last value in the file wins.
                                data[actsection][name] = value;
                            }
                        }
                    }
                }
            }
            sr.Close();
        }

        /// <summary>
        /// Schreibt Daten in ini-File
        /// </summary>
        private void WriteData() {
            StreamWriter sw = new StreamWriter(inifile);
            foreach (KeyValuePair<string, Dictionary<string, string>> section in data) {
                sw.WriteLine("[" + section.Key + "]");
                foreach (KeyValuePair<string, string> entry in section.Value) {
                    sw.WriteLine(entry.Key + "=" + entry.Value);
                }
                sw.WriteLine("");
            }
            sw.Close();
        }
    }
}
