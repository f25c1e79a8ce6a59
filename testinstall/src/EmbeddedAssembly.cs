using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Loads assemblies shipped as embedded resources and keeps them by full name so an assembly
/// resolve handler can return them through Get.
/// </summary>
public class EmbeddedAssembly {
	
  private static Dictionary<string, Assembly> dic = null;
 
  /// <summary>
  /// Tries an in-memory load first; if that throws, writes the bytes to the temp folder under
  /// fileName and loads from there. Loading the same assembly twice throws on the duplicate key.
  /// </summary>
  public static void Load(string embeddedResource, string fileName)
  {      
     if (dic == null)
       dic = new Dictionary<string, Assembly>();
     byte[] ba = null;
     Assembly asm = null;

     Assembly curAsm = Assembly.GetExecutingAssembly();
     using (Stream stm = curAsm.GetManifestResourceStream(embeddedResource))  {
		// Either the file is not existed or it is not mark as embedded resource
		if (stm == null)
			throw new Exception(embeddedResource + " is not found in Embedded Resources.");

		// Get byte[] from the file
		ba = new byte[(int)stm.Length];
		// A single Read call is assumed to fill the buffer; resources over 2 GB would overflow the
		// int cast.
		stm.Read(ba, 0, (int)stm.Length);

		try {
			// Load the assembly from the byte[].
			// Throws exception if the file was written by unmanaged code such asC++
			asm = Assembly.Load(ba);
			dic.Add(asm.FullName, asm);
			// Returning here skips the temp file path entirely for managed assemblies.
			return;
		} catch {
			// Маскируем это происшествие
		}
	}
	
	

	bool fileOk = false;
	string tempFile = "";

	// Calculate the hash of the byte[]
	using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider()) {
		string fileHash = BitConverter.ToString(sha1.ComputeHash(ba)).Replace("-", string.Empty);

		// Get the temp folder of the system - where the assembly should be written
		tempFile = Path.GetTempPath() + fileName;

            // An existing temp file is reused only when its SHA1 equals the resource's, so a stale
            // or altered copy is overwritten.
            if (File.Exists(tempFile)) {
                // The file exists, now check if the SHA1 matches. If yes, then the existing file shall be used.
                byte[] bb = File.ReadAllBytes(tempFile);
                string fileHash2 = BitConverter.ToString(sha1.ComputeHash(bb)).Replace("-", string.Empty);

                if (fileHash == fileHash2) {
                    // Ok, the file exists and is good!
                    fileOk = true;
                }
			else {
				// The file exists, but it's not good!
				fileOk = false;
			}
		} else {
			// The file does not exist
			fileOk = false;
		}
	}
	
	// The file doesn't exist or it isn't good - write it!
        if (fileOk == false) {            
            File.WriteAllBytes(tempFile, ba);
	}

       // Keep the file open without write or delete sharing while its content is checked and loaded
       using (FileStream fs = new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read)) {
           // Read in a loop because FileStream.Read may return fewer bytes than asked; a short
           // file stops the loop early.
           byte[] bc = new byte[fs.Length];
           int offset = 0;
           while (offset < bc.Length) {
               int read = fs.Read(bc, offset, bc.Length - offset);
               if (read <= 0)
                   break;
               offset += read;
           }

           using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider()) {
               string expected = BitConverter.ToString(sha1.ComputeHash(ba)).Replace("-", string.Empty);
               string actual = BitConverter.ToString(sha1.ComputeHash(bc, 0, offset)).Replace("-", string.Empty);
               // Re-hash what is actually on disk while it is held open, so the file loaded is the
               // one that matched; a short read or a hash mismatch throws instead of loading.
               if (offset != bc.Length || expected != actual)
                   throw new Exception(tempFile + " does not match " + embeddedResource + ".");
           }

           // LoadFile runs while the stream is still open with read-only sharing, keeping the file
           // from being changed before loading.
           asm = Assembly.LoadFile(tempFile);
       }
       dic.Add(asm.FullName, asm);
  }
  
  /// <summary>
  /// Returns null when nothing was loaded or the name is unknown, so a resolve handler can fall
  /// through.
  /// </summary>
  public static Assembly Get(string assemblyFullName) {
      if (dic == null || dic.Count == 0)
      	return null;
      else if (dic.ContainsKey(assemblyFullName))
         return dic[assemblyFullName];
      else
          return null;
  }
  
}
