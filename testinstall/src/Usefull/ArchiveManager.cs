using System.IO;
using System.IO.Compression;

namespace testinstall.Usefull
{
    public static class ArchiveManager
    {
        /// <summary>
        /// Unpacks every entry of the zip into outputFolder, keeping its folders and overwriting
        /// what is there unless skipExisting. The zip format used here carries no password, so
        /// password is not read.
        /// </summary>
        public static void UnZipFiles(string zipPathAndFile, string outputFolder, string password, bool deleteZipFile, bool skipExisting)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipPathAndFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string destination = Path.Combine(outputFolder, entry.FullName);
                    if (entry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(destination);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    if (!skipExisting || !File.Exists(destination))
                        entry.ExtractToFile(destination, true);
                }
            }
            if (deleteZipFile)
                File.Delete(zipPathAndFile);
        }
    }
}
