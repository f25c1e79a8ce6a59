// Stand-in for IIS's Microsoft.Web.Administration library, which no package registry serves.
// It holds only the members that the installer's IIS custom actions call and does what they
// rely on: it reads and writes an applicationHost.config XML file (sites with their bindings,
// physical path and auto start; the system.webServer sections). The file's path comes from the
// APPLICATIONHOST_CONFIG environment variable (default: IIS's own path on Windows, the temp
// folder elsewhere); a missing file is made on the first commit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// ServerManager loads the XML file once, and every wrapper it gives out edits that one
    /// in-memory document: Configuration.Child finds or creates the elements behind sections and
    /// collections, and SiteCollection wraps the site elements. Nothing reaches disk until
    /// CommitChanges saves the document.
    /// </summary>
    public sealed class ServerManager : IDisposable
    {
        private readonly string path;
        private readonly XDocument document;

        public ServerManager()
        {
            path = Environment.GetEnvironmentVariable("APPLICATIONHOST_CONFIG");
            if (string.IsNullOrEmpty(path))
            {
                string windows = Environment.GetEnvironmentVariable("windir");
                path = string.IsNullOrEmpty(windows)
                    ? Path.Combine(Path.GetTempPath(), "applicationHost.config")
                    : Path.Combine(windows, @"System32\inetsrv\config\applicationHost.config");
            }
            document = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("configuration"));
            Sites = new SiteCollection(Configuration.Child(document.Root, "system.applicationHost/sites"));
        }

        public SiteCollection Sites { get; private set; }

        public Configuration GetApplicationHostConfiguration()
        {
            return new Configuration(document.Root);
        }

        public void CommitChanges()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            document.Save(path);
        }

        public void Dispose()
        {
        }
    }

    public class Configuration
    {
        private readonly XElement root;

        internal Configuration(XElement root)
        {
            this.root = root;
        }

        public ConfigurationSection GetSection(string sectionPath)
        {
            return new ConfigurationSection(Child(root, sectionPath));
        }

        /// <summary>The element at a slash-separated path, each missing step created.</summary>
        internal static XElement Child(XElement parent, string elementPath)
        {
            foreach (string name in elementPath.Split('/'))
            {
                XElement next = parent.Element(name);
                if (next == null)
                {
                    next = new XElement(name);
                    parent.Add(next);
                }
                parent = next;
            }
            return parent;
        }
    }

    public class ConfigurationElement
    {
        internal readonly XElement Element;

        internal ConfigurationElement(XElement element)
        {
            Element = element;
        }

        public object this[string attributeName]
        {
            // Gives the attribute as a string, or null when it is absent, whereas the library
            // returns values typed by the configuration schema, such as bool.
            get { return (string)Element.Attribute(attributeName); }
            set { Element.SetAttributeValue(attributeName, value is bool ? value.ToString().ToLowerInvariant() : value); }
        }

        public ConfigurationElementCollection GetCollection(string collectionName)
        {
            return new ConfigurationElementCollection(Configuration.Child(Element, collectionName));
        }
    }

    public class ConfigurationSection : ConfigurationElement
    {
        internal ConfigurationSection(XElement element) : base(element)
        {
        }

        public ConfigurationElementCollection GetCollection()
        {
            return new ConfigurationElementCollection(Element);
        }
    }

    public class ConfigurationElementCollection : ConfigurationElement
    {
        internal ConfigurationElementCollection(XElement element) : base(element)
        {
        }

        public ConfigurationElement CreateElement(string elementTagName)
        {
            return new ConfigurationElement(new XElement(elementTagName));
        }

        public ConfigurationElement Add(ConfigurationElement element)
        {
            Element.Add(element.Element);
            return element;
        }

        public ConfigurationElement AddAt(int index, ConfigurationElement element)
        {
            XElement[] children = Element.Elements().ToArray();
            if (index < children.Length)
                children[index].AddBeforeSelf(element.Element);
            else
                Element.Add(element.Element);
            return element;
        }
    }

    public enum ObjectState
    {
        Started,
        Stopped
    }

    public class Site
    {
        private readonly XElement element;

        internal Site(XElement element)
        {
            this.element = element;
            State = ObjectState.Started;
        }

        public string Name
        {
            get { return (string)element.Attribute("name"); }
        }

        public bool ServerAutoStart
        {
            get { return (string)element.Attribute("serverAutoStart") != "false"; }
            set { element.SetAttributeValue("serverAutoStart", value ? "true" : "false"); }
        }

        public ObjectState State { get; private set; }

        /// <summary>
        /// Only sets State on this wrapper, which nothing saves, so the next enumeration shows
        /// Started again; in the library Stop stops the site in IIS.
        /// </summary>
        public void Stop()
        {
            State = ObjectState.Stopped;
        }
    }

    public class SiteCollection : IEnumerable<Site>
    {
        private readonly XElement sites;

        internal SiteCollection(XElement sites)
        {
            this.sites = sites;
        }

        public Site Add(string name, string bindingProtocol, string bindingInformation, string physicalPath)
        {
            int id = sites.Elements("site").Select(s => (int?)s.Attribute("id") ?? 0).DefaultIfEmpty(0).Max() + 1;
            XElement site = new XElement("site", new XAttribute("name", name), new XAttribute("id", id),
                new XElement("application", new XAttribute("path", "/"),
                    new XElement("virtualDirectory", new XAttribute("path", "/"), new XAttribute("physicalPath", physicalPath))),
                new XElement("bindings",
                    new XElement("binding", new XAttribute("protocol", bindingProtocol), new XAttribute("bindingInformation", bindingInformation))));
            sites.Add(site);
            return new Site(site);
        }

        public IEnumerator<Site> GetEnumerator()
        {
            return sites.Elements("site").Select(s => new Site(s)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
