using System.Drawing;
using System.Globalization;
using System.Resources;

namespace testinstall.Properties
{
    /// <summary>
    /// Zasoby z Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("testinstall.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Pusty obrazek przycisku odświeżania.
        /// </summary>
        internal static Bitmap refresh
        {
            get { return (Bitmap)ResourceManager.GetObject("refresh", Culture); }
        }

        /// <summary>
        /// Skrypt T-SQL tworzący bazę SBA-IT; wsady rozdzielone liniami GO.
        /// </summary>
        internal static string create
        {
            get { return ResourceManager.GetString("create", Culture); }
        }

        /// <summary>
        /// Dane testowe bazy SBA-IT.
        /// </summary>
        internal static string insert
        {
            get { return ResourceManager.GetString("insert", Culture); }
        }

        /// <summary>
        /// VBScript wykonujący zapytanie SQL na bazie pakietu MSI.
        /// </summary>
        internal static string WiRunSQL
        {
            get { return ResourceManager.GetString("WiRunSQL", Culture); }
        }
    }
}
