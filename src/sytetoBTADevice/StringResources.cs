/*
 * Holds the device layer's texts as public writable strings with German defaults. Placeholders
 * such as {0} are filled by whoever formats them. load hands this object and a file name to
 * velriBex.StringResources.Load.
 */
using System;

namespace sytetoBTADevice
{
    /// <summary>
    /// The device layer's messages; load reads the same file as the window's resources.
    /// </summary>
    public class StringResources
    {
        /// <summary>
        /// Each field keeps its initial text until assigned. The indices in a text, such as {0} and
        /// {1}, decide how many format arguments it uses.
        /// </summary>
        public string SEARCH_AT = "Suche Gerät an {0}";
        public string NO_DEVICE_AT = "Kein Gerät an {0}: {1}";
        public string DEVICE_FOUND = "{0} ({1}, Nr. {2}) gefunden";
        public string DEVICE_CONNECTED = "Verbunden";
        public string DEVICE_DISCONNECTED = "Getrennt";
        public string DEVICE_NOT_CONNECTED = "Nicht verbunden";
        public string ERROR_OPEN = "Verbindung fehlgeschlagen: {0}";
        public string CONNECTION_LOST = "Verbindung verloren: {0}";
        public string CONNECTION_RESTORED = "Verbindung wiederhergestellt";
        public string VALUE = "Messwert {0} cm, {1} °C";
        public string KEY = "Taste {0}";
        public string NO_ANSWER = "Keine Antwort";

        public void load(string fileName)
        {
            velriBex.StringResources.Load(this, fileName);
        }
    }
}
