using System;
using System.IO;

namespace Velsanor.Utilities
{
    public class LLog
    {
        private static readonly string FolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
        private static readonly string FilePath = Path.Combine(FolderPath, "LastRun.txt");

        public static void CreateFiles()
        {
            // WriteFiles never creates the folder, so this must run first.
            Directory.CreateDirectory(FolderPath);
            if (!File.Exists(FilePath))
            {
                WriteFiles();
            }
        }

        public static void DeleteFiles()
        {
            File.Delete(FilePath);
        }

        public static void WriteFiles()
        {
            // hh with tt gives a 12-hour clock; month names follow the current culture.
            File.WriteAllText(FilePath, DateTime.Now.ToString("dd MMMM yyyy hh:mm:ss tt"));
        }

        public string ReadFiles()
        {
            return File.ReadAllText(FilePath);
        }
    }
}
