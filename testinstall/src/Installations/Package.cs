using System;
using System.Collections.Generic;
using System.Drawing;

namespace testinstall.Installations
{
    /// <summary>
    /// Grupa składników instalacji
    /// </summary>
    public class Package
    {
        /// <summary>
        /// Identyfikator pakietu
        /// </summary>
        public int Id { get; set; }
        
        /// <summary>
        /// Nazwa Pakietu
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Opis pakietu
        /// </summary>
        public string Description { get; set; }
      
        /// <summary>
        /// Lista elementów instalacji
        /// </summary>
        public List<Item> Items { get; set; }

        /// <summary>
        /// Flaga oznaczająca wybór pakietu do instalacji
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Obrazek dla pakietu
        /// </summary>
        public Image Picture { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Description"></param>
        public Package(string Name, string Description, int id = -1)
        {
            // The default id is -1, and new packages start selected for installation.
            this.Id = id;
            Items = new List<Item>();
            this.Name = Name;
            this.Description = Description;
            this.Enabled = true;
        }

        /// <summary>
        /// Sprawdzenie czy pakiet został zainstalowany
        /// </summary>
        /// <returns></returns>
        public bool IsInstalled()
        {
            // True only when at least one item reports Yes and none reports No; NotApplicable
            // items are ignored. For example, [Yes, NotApplicable] gives true, [Yes, No] gives
            // false, and an empty list or all NotApplicable gives false.
            bool result = false;
            foreach (Item item in Items)
            {
                if (item.IsInstalled() == Item.InstalledStatus.Yes)
                {
                    result = true;
                }

                // Any No makes the result false whatever came before, so the loop stops early.
                if (item.IsInstalled() == Item.InstalledStatus.No)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        public string Version { get; set; }

        public string VersionInstalled { get; set; }
    }
}
