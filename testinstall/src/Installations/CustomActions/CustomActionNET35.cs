/*
 * Judges whether .NET Framework 3.5 is present from the NDP\v3.5 registry key under HKLM. When the
 * key exists, Install does nothing and returns -1. When it is missing on Windows Server, Install
 * shows a help form and returns 0 or 1 depending on whether the key appears after the form closes.
 * Elsewhere it runs dotNetFx35setup.exe quietly from the working directory and returns the
 * installer's exit code.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Management;
using testinstall.Usefull;

using Microsoft.Win32;

namespace testinstall.Installations.CustomActions
{
	class CustomActionNET35 : CustomAction
	{
		public CustomActionNET35()
			: base()
		{
			Name = "Net Framework 3.5";
			Description = "Instalacja .NET Framework 3.5";
		}

		public override int Install()
		{

			int exitCode = -1;

			if (IsInstalled() == Item.InstalledStatus.No && OSVersionInfo.IsWindowsServer())
			{
                testinstall.UserControls.FormFrameworkHelpInstall helpForm = new testinstall.UserControls.FormFrameworkHelpInstall();
                // ShowDialog blocks until the form closes, so the second registry check sees
                // anything installed in the meantime.
                helpForm.ShowDialog();
				//try again
				exitCode = 0;
				if (IsInstalled() == Item.InstalledStatus.No)
					exitCode = 1;
			}
			else
			{
				if (IsInstalled() == Item.InstalledStatus.No)
				{
					Process process = new Process();

					string arguments = "/q /norestart";
					process.StartInfo.WorkingDirectory = WorkingDirectory;
					process.StartInfo.FileName = "dotNetFx35setup.exe";
					if (arguments != string.Empty)
					{
						process.StartInfo.Arguments = arguments;
					}
					// The runas verb requests elevation, so Windows may show a UAC prompt before
					// the installer starts.
					process.StartInfo.Verb = "runas";
					process.Start();
					process.WaitForExit();
					exitCode = process.ExitCode;

					Console.WriteLine("PROCES ZWROCIL KOD " + exitCode);
					process.Dispose();

					if (exitCode != 0)
						return exitCode;
				}
			}
			return exitCode;
		}

		public override bool Remove()
		{
			return false;
		}

		public override bool FileExist()
		{
			// True when the installer file is present or 3.5 is already registered, so an
			// installed framework counts as available even without the file.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v3.5"))
				return File.Exists(WorkingDirectory + FileName) || key != null;
		}

		public override Item.InstalledStatus IsInstalled()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v3.5"))
				if (key != null)
					return Item.InstalledStatus.Yes;
			return Item.InstalledStatus.No;
		}
	}
}
