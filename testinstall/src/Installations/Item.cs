/*
 * Shared base for installer entries: it holds display and configuration properties, sets their
 * defaults in the constructor, and leaves Install, Remove and FileExist to subclasses. IsInstalled
 * defaults to NotApplicable, meaning no installed-state check; subclasses may override it.
 */
using System;
using System.IO;

namespace testinstall.Installations
{
    public abstract class Item
    {
        public bool IsVisible { get; set; }
        public bool IsEnabled { get; set; }
        public string Version { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool CheckIfInstalled { get; set; }
        public string RegistryKeyName { get; set; }
        public string FileName { get; set; }
        public string FtpPatch { get; set; }
        public string WorkingDirectory { get; set; }
   

        /// <summary>
        /// CheckIfInstalled stays false, and RegistryKeyName, FileName and FtpPatch stay null until
        /// a subclass or caller sets them.
        /// </summary>
        public Item()
        {

            IsVisible = true;
            IsEnabled = true;
            Version = "0.0";
            Name = "Undefined";
            Description = "No description";
            // Ends with the folder separator (a backslash on Windows) so callers can append a file
            // name directly, as Installation.FileExist does.
            WorkingDirectory = Path.Combine(System.IO.Path.GetTempPath(), "ITM Setup Files" + Path.DirectorySeparatorChar);

        }

        /// <summary>
        /// NotApplicable lets items with no check be told apart from ones confirmed as No.
        /// </summary>
        public enum InstalledStatus
        {
            Yes,
            No,
            NotApplicable
        }

        public virtual InstalledStatus IsInstalled()
        {
            return InstalledStatus.NotApplicable;
        }

        public abstract int Install();
        public abstract bool Remove();
        public abstract bool FileExist();
    }

}
