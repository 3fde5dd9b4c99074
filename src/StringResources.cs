/*
 * Holds the window's texts as public string fields with German defaults, and overwrites any of
 * them from an XML resources file by matching each entry's Key to a field name through reflection.
 * load applies a file to this instance; the static Load does the same for any object, so another
 * class with public string fields can share the file format.
 */
using System;
using System.Reflection;
using System.Xml;

namespace velriBex
{
    /// <summary>
    /// The window's texts. load replaces those named in a resources file:
    /// &lt;SYTETO&gt;&lt;Strings&gt;&lt;String Key="SEARCH" Value="Search"/&gt;&lt;/Strings&gt;&lt;/SYTETO&gt;
    /// </summary>
    public class StringResources
    {
        public string CONNECTION_CHECK_AT = "Verbindungskontrolle {0}";
        public string DEVICES = "Geräte";
        public string DEVICE_CONNECT = "Verbinden";
        public string DEVICE_DISCONNECT = "Trennen";
        public string ERROR_LOAD_SETTINGS = "Die Einstellungen konnten nicht geladen werden: {0}";
        public string ERROR_SAVE_PROTOCOL = "{0}: Die Datei konnte nicht geschrieben werden.";
        public string ERROR_SAVE_SETTINGS = "Die Einstellungen konnten nicht gespeichert werden: {0}";
        public string IMAGES_DEFAULT_KEY = "default_";
        public string INFO_SAVE_SETTINGS = "Die Einstellungen wurden gespeichert.";
        public string LOAD_SETTINGS = "Einstellungen laden";
        public string MESSAGE = "Meldung";
        public string MESSAGE_DEVICE = "Gerät";
        public string MESSAGE_TIME = "Zeit";
        public string MI_EXIT = "Beenden";
        public string MI_HIDE = "Ausblenden";
        public string MI_SHOW = "Anzeigen";
        public string NAME = "Name";
        public string NN = "-";
        public string NO_DEVICES_FOUND = "Keine Geräte gefunden";
        public string OK = "OK";
        public string PROTOCOL_DATA_FILENAME = "daten";
        public string PROTOCOL_DATA_TITLE = "Daten speichern...";
        public string PROTOCOL_MESSAGE_FILENAME = "meldungen";
        public string PROTOCOL_MESSAGE_TITLE = "Meldungen speichern...";
        public string SAVE_PROTOCOL = "Protokoll speichern";
        public string SAVE_SETTINGS = "Einstellungen speichern";
        public string SEARCH = "Finden";
        public string SEARCH_DEVICES = "Suche Geräte...";
        public string SEARCH_DEVICES_AT = "Suche Geräte an {0}...";
        public string SEND_START = "Senden";
        public string SEND_STOP = "Stopp";
        public string SETTINGS_KEYBOARD_LAYOUT = "Neues Layout";
        public string SETTINGS_NEW_COM = "Neuer Port";
        public string SETTINGS_NEW_CONFIG = "Neue Konfiguration";
        public string SETTINGS_PREFERRED_COM = "/dev/ttyUSB0";
        public string SETTINGS_PROTOCOL_LAYOUT = "Neue Tabelle";
        public string SETTINGS_PROTOCOL_NEW = "Neue Tabelle";
        public string STOP = "Stop";
        public string TRAY_ICON_CAPTION = "velriBex";

        public void load(string fileName)
        {
            Load(this, fileName);
        }

        /// <summary>
        /// Sets each string field of strings that the file names; "" or a missing file changes
        /// nothing. Shared with the device layer's resources.
        /// </summary>
        public static void Load(object strings, string fileName)
        {
            // A null or empty name, or a path that does not exist, returns before anything is
            // touched, so every default stays.
            if (string.IsNullOrEmpty(fileName) || !System.IO.File.Exists(fileName))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            // Without a resolver, no external DTD or entity named in the file is fetched while
            // loading.
            doc.XmlResolver = null;
            // A file that is not well-formed XML throws here, and nothing is changed, because
            // fields are set only after loading succeeds.
            doc.Load(fileName);
            // Only String elements directly under /SYTETO/Strings are read; an element missing its
            // Key or Value attribute makes the indexer return null, and the .Value access throws,
            // keeping the fields already set before it.
            foreach (XmlNode node in doc.SelectNodes("/SYTETO/Strings/String"))
            {
                // GetField matches the public field name exactly and case-sensitively:
                // Key="SEARCH" sets SEARCH, while Key="search" or an unknown key is skipped.
                FieldInfo field = strings.GetType().GetField(node.Attributes["Key"].Value);
                if (field != null && field.FieldType == typeof(string))
                {
                    // A later entry with the same Key overwrites an earlier one, so the last one
                    // in the file wins.
                    field.SetValue(strings, node.Attributes["Value"].Value);
                }
            }
        }
    }
}
