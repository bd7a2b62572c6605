/*
 * Wraps the Win32 private-profile functions so callers read and write INI values by section and
 * key, always against the one file path given at construction.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


namespace IniFiles {
    public class IniFile {
        /// <summary>
        /// The profile functions treat a bare file name as living in the Windows directory, so a
        /// full path is expected.
        /// </summary>
        public String path;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string value, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedString, int size, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileInt(string section, string key, int defaultValue, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileSection(string section, [Out] char[] returnedString, int size, string filePath);

        public IniFile(string INIPath) {
            path = INIPath;
        }

        public void SetValue(string Section, string Key, string Value) {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string GetStringValue(string Section, string Key, string Default) {
            int size = 256;
            StringBuilder temp = new StringBuilder(size);
            // A value that fills the buffer, terminating null aside, may have been cut short, so
            // it is read again into a buffer twice the size.
            while (GetPrivateProfileString(Section, Key, Default, temp, size, this.path) == size - 1)
                temp = new StringBuilder(size *= 2);
            return temp.ToString();
        }

        public int GetIntValue(string Section, string Key, int Default) {
            return GetPrivateProfileInt(Section, Key, Default, this.path);
        }

        public string GetSection(string Section) {
            char[] temp = new char[16384];
            int length = GetPrivateProfileSection(Section, temp, 16384, this.path);
            return new string(temp, 0, length);
        }

        public bool SectionExists(string Section, string Key) {
            StringBuilder temp = new StringBuilder(256);
            GetPrivateProfileString(Section, null, "", temp, 256, path);
            // A null key asks for the section's key names, so this is true when the section holds
            // at least one key; a missing or empty section gives false. Key is not used.
            return temp.Length != 0;
        }

    }
}
