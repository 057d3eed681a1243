namespace ZENSANO
{
    /// <summary>
    /// Column of a language in STRINGS.str. These are ints so that they can be stored in
    /// APPSETTINGS.lng and used as an index directly.
    /// </summary>
    public static class LNG
    {
        public const int LNG_ENG = 0;
        public const int LNG_GER = 1;
    }

    /// <summary>
    /// All texts of the window, one row per STR and one column per LNG.
    /// </summary>
    public static class STRINGS
    {
        public enum STR
        {
            STR_TITLE_LABEL,
            STR_COM_PORT,
            STR_OPTIONS,
            STR_LNG_LABEL,
            STR_LNG_GER,
            STR_BUTTON_REFRESH,
            STR_BUTTON_CONNECT,
            STR_BUTTON_DISCONNECT,
            STR_BUTTON_BOOTLOADER_VER,
            STR_BUTTON_PROGRAM,
            STR_FILE_PATH,
            STR_OPEN_HEX_FILE,
            STR_PROGRESS,
            STR_STATUS_CONNECTED,
            STR_STATUS_DISCONNECTED,
            STR_CONNECTION_UNSUCCESS,
            STR_INVALID_FILE,
            STR_ACK_ANSWER,
            STR_NACK_ANSWER,
            STR_PRODUCT_NAME,
            STR_BOOTLOADER_DATE,
            STR_BOOTLOADER_VERSION,
            STR_HEX_FILE,
            STR_PROGRAM_STARTED,
            STR_PROGRAM_FINISHED,
            STR_PROGRAM_FAILED
        }

        // Rows in the order of STR, columns LNG_ENG and LNG_GER. The row STR_LNG_GER holds each
        // language's own name.
        public static string[,] str =
        {
            { "Software Updater", "Software-Aktualisierung" },
            { "COM Port:", "COM-Port:" },
            { "Options:", "Optionen:" },
            { "Language:", "Sprache:" },
            { "English", "Deutsch" },
            { "Refresh", "Aktualisieren" },
            { "Connect", "Verbinden" },
            { "Disconnect", "Trennen" },
            { "Bootloader version", "Bootloader-Version" },
            { "Program", "Programmieren" },
            { "File path:", "Dateipfad:" },
            { "Open hex", "Hex öffnen" },
            { "Progress:", "Fortschritt:" },
            { "Connected", "Verbunden" },
            { "Disconnected", "Getrennt" },
            { "Connection unsuccessful", "Verbindung fehlgeschlagen" },
            { "Invalid file", "Ungültige Datei" },
            { "ACK received", "ACK empfangen" },
            { "No ACK received", "Kein ACK empfangen" },
            { "Product name: ", "Produktname: " },
            { "Bootloader date: ", "Bootloader-Datum: " },
            { "Bootloader version: ", "Bootloader-Version: " },
            { "Hex file", "Hex-Datei" },
            { "Programming started", "Programmierung gestartet" },
            { "Programming finished", "Programmierung abgeschlossen" },
            { "Programming failed", "Programmierung fehlgeschlagen" }
        };

        /// <summary>
        /// The text in the language APPSETTINGS.lng.
        /// </summary>
        public static string get(STR s)
        {
            return str[(int)s, APPSETTINGS.lng];
        }
    }
}
