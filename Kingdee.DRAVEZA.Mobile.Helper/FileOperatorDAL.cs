/*
 * Writes text files: WriteFile appends a text (and a line break) to a file, or replaces the file
 * when overwrite is set.
 */
using System;
using System.IO;
using System.Text;

namespace Kingdee.DRAVEZA.Mobile.Helper
{
    public class FileOperatorDAL
    {
        /// <summary>
        /// True when written; false when the file could not be written.
        /// </summary>
        public static bool WriteFile(string fileName, string text, bool overwrite)
        {
            try
            {
                if (overwrite)
                    File.WriteAllText(fileName, text + Environment.NewLine, Encoding.UTF8);
                else
                    File.AppendAllText(fileName, text + Environment.NewLine, Encoding.UTF8);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
