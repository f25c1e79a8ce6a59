/*
 * Prepares an agent installer package for deployment. Two WiRunSQL script runs edit the package's
 * Property table in place in the working directory: HELIX receives the address given to the
 * constructor and UVNC is set to 0. The edited file is then copied into Agent\Deployment under the
 * installation path. Any exception in these steps makes Install return 1.
 */
using System;
using System.IO;
using System.Windows.Forms;

using testinstall.Usefull;
using testinstall.Properties;

namespace testinstall.Installations.CustomActions
{
	public class CustomActionITMAgentPackage : CustomAction
	{
		private string installationPath;
		private string agentName;
		private string ip;
		public CustomActionITMAgentPackage(string installationPath, string agentName, string ip = "")
			: base()
		{
			Name = "Paczka agenta";
			Description = "Generuje odpowiednio spreparowaną paczkę agenta, aby mogła łączyć się z serwerem";
			this.installationPath = installationPath;
			this.agentName = agentName;
			this.ip = ip;
		}

		public override int Install()
		{
			try
			{
				string safeIp = (this.ip ?? "").Replace("'", "").Replace("\"", "");
				string args = string.Format("\"{0}{1}\" \"UPDATE `Property` SET `Value`='{2}' WHERE `Property`='HELIX'\"", WorkingDirectory, agentName, safeIp);
				EmbeddedScript.Run(testinstall.Properties.Resources.WiRunSQL, args, false);

				//ustawianie wartosci UVNC na 0 UVNC powoduje mieszanie sie do komputera delikwenta
				string args4 = string.Format("\"{0}{1}\" \"UPDATE `Property` SET `Value`='{2}' WHERE `Property`='UVNC'\"", WorkingDirectory, agentName, 0);
				EmbeddedScript.Run(testinstall.Properties.Resources.WiRunSQL, args4, false);

				string deploymentPath = installationPath + @"\Agent\Deployment";

				// Create does nothing if the folder already exists, and File.Copy then overwrites
				// any earlier package of the same name.
				new DirectoryInfo(deploymentPath).Create();
				File.Copy(WorkingDirectory + agentName, deploymentPath + @"\" + agentName, true);
			}
			catch
			{
				return 1;
			}
			return 0;
		}

		public override bool Remove()
		{
			return false;
		}

		public override bool FileExist()
		{
			return File.Exists(WorkingDirectory + FileName);
		}

		public override Item.InstalledStatus IsInstalled()
		{
			return Item.InstalledStatus.NotApplicable;
		}
	}
}
