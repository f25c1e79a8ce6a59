using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;

namespace testinstall.Installations.CustomActions
{
    class CustomActionPHPAddPermisions : CustomAction
    {
        private string Destination;
        public CustomActionPHPAddPermisions(string Destination) : base("", "")
        {
            this.Destination = Destination;
            Name = "Konfiguracja uprawnień";
            Description = "Konfiguracja uprawnień";
        }

        public override int Install()
        {
            try
            {
                string cachePath = Destination + "\\app\\cache";
                string logPath = Destination + "\\app\\logs";
                string uploadsPath = Destination + "\\web\\uploads";

                SecurityIdentifier NETWORK_SERVICE = new SecurityIdentifier("S-1-5-32-568");
                SecurityIdentifier Users = new SecurityIdentifier("S-1-5-32-545");
                System.Security.AccessControl.FileSystemRights Rights = System.Security.AccessControl.FileSystemRights.Modify;

                // Canonizing first means AddDirectorySecurity works on a DACL that is already in
                // canonical order. A missing or unreadable folder throws here and ends Install
                // with 1 through the outer catch.
                CanonizeACL(cachePath);
                CanonizeACL(logPath);
                CanonizeACL(uploadsPath);

                // Each grant has its own empty catch, so a failure on one folder or identity does
                // not stop the grants that follow.
                try { AddDirectorySecurity(cachePath, Users, Rights, AccessControlType.Allow); } catch { }
                try { AddDirectorySecurity(logPath, Users, Rights, AccessControlType.Allow); } catch { }
                try { AddDirectorySecurity(uploadsPath, Users, Rights, AccessControlType.Allow); } catch { }

                try { AddDirectorySecurity(cachePath, NETWORK_SERVICE, Rights, AccessControlType.Allow); } catch { }
                try { AddDirectorySecurity(logPath, NETWORK_SERVICE, Rights, AccessControlType.Allow); } catch { }
                try { AddDirectorySecurity(uploadsPath, NETWORK_SERVICE, Rights, AccessControlType.Allow); } catch { }

                // Two more canonize passes per folder follow, then all six grants repeat in the
                // same order, and each folder is canonized once more at the end.
                CanonizeACL(cachePath);
                CanonizeACL(logPath);
                CanonizeACL(uploadsPath);
                CanonizeACL(cachePath);
                CanonizeACL(logPath);
                CanonizeACL(uploadsPath);

                try { AddDirectorySecurity(cachePath, Users, Rights, AccessControlType.Allow); } catch { }
                try { AddDirectorySecurity(logPath, Users, Rights, AccessControlType.Allow); } catch { }
                try { AddDirectorySecurity(uploadsPath, Users, Rights, AccessControlType.Allow); } catch { }

                try { AddDirectorySecurity(cachePath, NETWORK_SERVICE, Rights, AccessControlType.Allow); } catch { }
                try { AddDirectorySecurity(logPath, NETWORK_SERVICE, Rights, AccessControlType.Allow); } catch { }
                try { AddDirectorySecurity(uploadsPath, NETWORK_SERVICE, Rights, AccessControlType.Allow); } catch { }

                CanonizeACL(cachePath);
                CanonizeACL(logPath);
                CanonizeACL(uploadsPath);
            }
            catch (Exception e)
            {
                // The inner exception text is appended, or "..." when there is none.
                MessageBox.Show(e.ToString() + Environment.NewLine + Environment.NewLine + (e.InnerException?.ToString() ?? "..."), "Helpdesk - błąd przywracania uprawnień do katalogów");
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Works on the Access section only, so owner and audit data are neither read nor written
        /// back.
        /// </summary>
        public static void CanonizeACL(string path)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(path);

            DirectorySecurity directorySecurity = directoryInfo.GetAccessControl(AccessControlSections.Access);
            CanonicalizeDacl(directorySecurity);
            directoryInfo.SetAccessControl(directorySecurity);
        }

        /// <summary>
        /// Canonicalize security descriptor for an AccessRule collection.
        /// </summary>
        private static void CanonicalizeDacl(NativeObjectSecurity objectSecurity)
        {
            if (objectSecurity == null)
            {
                throw new ArgumentNullException("objectSecurity");
            }

            // An already canonical DACL returns at once and leaves objectSecurity untouched.
            if (objectSecurity.AreAccessRulesCanonical)
            {
                return;
            }

            // The DACL is round-tripped through SDDL so its ACEs can be read and reordered as raw
            // CommonAce entries.
            RawSecurityDescriptor descriptor = new RawSecurityDescriptor(
                objectSecurity.GetSecurityDescriptorSddlForm(
                    System.Security.AccessControl.AccessControlSections.Access));
            List<CommonAce> implicitDenyDacl = new List<CommonAce>();
            List<CommonAce> implicitDenyObjectDacl = new List<CommonAce>();
            List<CommonAce> inheritedDacl = new List<CommonAce>();
            List<CommonAce> implicitAllowDacl = new List<CommonAce>();
            List<CommonAce> implicitAllowObjectDacl = new List<CommonAce>();

            foreach (CommonAce ace in descriptor.DiscretionaryAcl)
            {
                // Inherited ACEs are sorted out first, whatever their type, and keep their
                // relative order at the end of the new list.
                if ((ace.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                {
                    inheritedDacl.Add(ace);
                    continue;
                }
                // ACEs of any other type go into no list, and the count check below catches them.
                switch (ace.AceType)
                {
                    case AceType.AccessAllowed:
                        implicitAllowDacl.Add(ace);
                        break;
                    case AceType.AccessDenied:
                        implicitDenyDacl.Add(ace);
                        break;
                    case AceType.AccessAllowedObject:
                        implicitAllowObjectDacl.Add(ace);
                        break;
                    case AceType.AccessDeniedObject:
                        implicitDenyObjectDacl.Add(ace);
                        break;
                }
            }

            // aceIndex is captured by all five lambdas, so each list continues where the previous
            // one stopped. For example, 1 explicit deny, 2 explicit allow and 3 inherited ACEs
            // land at indices 0, 1–2 and 3–5.
            int aceIndex = 0;
            RawAcl newDacl = new RawAcl(descriptor.DiscretionaryAcl.Revision, descriptor.DiscretionaryAcl.Count);
            implicitDenyDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            implicitDenyObjectDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            implicitAllowDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            implicitAllowObjectDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            inheritedDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));

            // A shorter list means some ACE would be lost, so the DACL is then left unchanged.
            // Debug.Fail reports this only in debug builds.
            if(aceIndex != descriptor.DiscretionaryAcl.Count)
            {
                Debug.Fail("The DACL cannot be canonicalized since it would potentially result in a loss of information");
            }
            else
            {
                descriptor.DiscretionaryAcl = newDacl;
                // The reordered ACL reaches objectSecurity only through this SDDL write.
                // CanonizeACL then persists it with SetAccessControl.
                objectSecurity.SetSecurityDescriptorSddlForm(descriptor.GetSddlForm(System.Security.AccessControl.AccessControlSections.Access), System.Security.AccessControl.AccessControlSections.Access);
            }
        }

        public override bool Remove()
        {
            return false;
        }

        public override Item.InstalledStatus IsInstalled()
        {
            return Item.InstalledStatus.NotApplicable;
        }

        public static void AddDirectorySecurity(string FileName, SecurityIdentifier Account, FileSystemRights Rights, AccessControlType ControlType)
        {
            DirectoryInfo dInfo = new DirectoryInfo(FileName);
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            // ContainerInherit|ObjectInherit with PropagationFlags.None applies the grant to the
            // folder itself, its subfolders and its files.
            dSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, ControlType));
            dInfo.SetAccessControl(dSecurity);
        }
    }
}
