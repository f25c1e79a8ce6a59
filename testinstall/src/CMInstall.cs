/*
 * Declares four enums used as installer options: the edition (FULL, DEMO, FULL_VIRT), install or
 * remove mode, the target SQL Server release with bitness, and how the database is provided.
 */
using System.Management;
using System.Windows.Forms;
using System.ServiceProcess;
using testinstall.UserControls;
using Bravinex.AdSynchro;
using Microsoft.SqlServer.Management.Smo;
using testinstall.Installations;
using testinstall.Installations.CustomActions;
using testinstall.Properties;
using testinstall.Usefull;

namespace testinstall
{
    public enum INSTALLATION_VERSION
    {
        FULL,
        DEMO,
        FULL_VIRT
    }

    public enum INSTALLATION_MODE
    {
        INSTALL,
        REMOVE
    }

    /// <summary>
    /// Members are not in release order, so comparing values numerically does not compare versions.
    /// SQL2005 is the only member without a 32 or 64 suffix.
    /// </summary>
    public enum DB_VERSION
    {
        SQL2005,
        SQL2014_32,
        SQL2014_64,
        SQL2008_32,
        SQL2008_64,
        SQL2012_32,
        SQL2012_64,
        SQL2019_64
    }

    public enum DB_MODE
    {
        INSTALL,
        CUSTOM,
        ODBC
    }
}
