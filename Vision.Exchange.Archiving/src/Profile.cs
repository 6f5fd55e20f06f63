/*
 * Builds a mail profile in the current user's registry under a fixed profiles root, with the given
 * name plus a minute-precision timestamp. Callers collect ProfileSection objects with Add, and
 * Apply writes them. Each section becomes a subkey named by the hex of its ID bytes, with one
 * value per property tag. Separate helpers pull server names out of DN strings and assemble a
 * mailbox store entry ID byte array. Dispose, also run by the finalizer, removes the profile
 * through Profiles.DeleteProfile and then deletes its registry tree, ignoring errors.
 */
using System;
using System.Collections;
using System.Text;
using Vision.Common.Exceptions;
using Vision.Common.Enums;

using Vision.MAPI.Wrap.Client;
using Microsoft.Win32;


namespace Vision.Exchange.Archiving {

  public class Profile : IDisposable {
	  private bool
		  _Disposed = false;
    
    /// <summary>
    /// Sections are written by Apply in the order they were added.
    /// </summary>
    private ArrayList
      _Sections = new ArrayList();
    
    public string
      Name {
      get { return _Name; }
    }
    private string
      _Name = "";

    private string 
      ProfileString {
	    get { return String.Format("{0}{1}", ProfileRoot, Name); }
    }
    private const string
      ProfileRoot =
	    "Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles\\";

	  /// <summary>
	  /// Strip the server from the server DN value
	  /// format = 
	  /// "/o=organization/ou=admin group/ou=site/cn=servers/cn=server"
	  /// The item after "cn=servers" is the server
	  /// </summary>
	  /// <param name="serverDN"></param>
	  /// <returns></returns>
	  internal string 
      ServerNameFromDN(string serverDN) {
		  string
        server = "";

		  bool
        isNext = false;
		  // Example: "/o=org/ou=site/cn=servers/cn=srv1" is lowercased and split on '/'. The
		  // "cn=servers" segment sets isNext, so the next name=value segment yields "srv1". The
		  // result is "" if there is no such segment or nothing follows it.
		  foreach (string DN in serverDN.ToLower().Split("/".ToCharArray())) 
      if (DN != null) {
			  string[]
          dn = DN.Split("=".ToCharArray());
			  // Segments without '=' are skipped and do not clear isNext; this includes the empty
			  // segment before a leading slash.
			  if (dn.Length > 1 && dn[0] != null && dn[1] != null) {
				  if (isNext) {
					  server = dn[1].Trim();
					  break;
				  }
				  if (dn[0].Trim() == "cn" && dn[1].Trim() == "servers") 
          isNext = true;
			  }
		  }
		  return server;
	  }

	  /// <summary>
	  /// Returns the value of the first name=value item of the DN.
	  /// </summary>
	  /// <param name="serverDN"></param>
	  /// <returns></returns>
	  internal static string 
      ServerNameFromUserDN(string serverDN) {
		  string
        server = "";

		  foreach (string DN in serverDN.ToLower().Split("/".ToCharArray())) 
      if (DN != null) {
			  string[]
          dn = DN.Split("=".ToCharArray());
			  // Example: "/o=org/ou=site" returns "org". The result is always lowercase.
			  if (dn.Length > 1 && dn[0] != null && dn[1] != null) {
				  server = dn[1].Trim();
				  break;
			  }
		  }
		  return server;
	  }

    public Profile(string name) {
      // Two profiles built from the same name within the same minute get the same name, and so
      // share one registry key.
      _Name = String.Format("{0}_{1}", name, DateTime.Now.ToString("yyyyMMdd-HH:mm"));
    }

    /// <summary>
    /// Runs Dispose, so a profile that is never disposed is still removed when it is collected.
    /// </summary>
    ~Profile() {
      Dispose();
    }

    public void Add(ProfileSection section) {
      _Sections.Add(section);
    }

    public void Apply() {
      try {
        // CreateSubKey opens an existing key or creates it, so calling Apply again overwrites the
        // same values. Any failure is rethrown as RegistryException.
        using (RegistryKey 
          localUser = Registry.CurrentUser) {
          using (RegistryKey 
            profRegKey = localUser.CreateSubKey(ProfileString)) {
            foreach (ProfileSection section in _Sections) {
              using (RegistryKey
                subKey = profRegKey.CreateSubKey(ByteString(section.ID.ToByteArray()))) {
                foreach (PropTag tag in section.Values.Keys) {
                  WritePropTag(subKey, tag, section.Values[tag]);
                }
                subKey.Close();
              }
            }
            profRegKey.Close();
          }
          localUser.Close();
        }
      } catch (Exception x) {
        throw new RegistryException(x);
      }
    }

    public byte[] 
      CreateMailboxStoreEntryID(string serverDN, string mailboxDN, uint ulFlags) {
      // Build EntryID for mailbox
      ArrayList 
        storeEntryID = new ArrayList();

        byte[]
          abFlags = new byte[4];

        storeEntryID.AddRange(abFlags);

        storeEntryID.AddRange(new byte[16] 
        {0x38, 0xa1, 0xbb, 0x10, 0x05, 0xe5, 
        0x10, 0x1a, 0xa1, 0xbb, 0x08, 0x00, 
        0x2b, 0x2a, 0x56, 0xc2});
      byte[]
        abPadding = new byte[2];
      storeEntryID.AddRange(abPadding);

      storeEntryID.AddRange(Encoding.ASCII.GetBytes("EMSMDB.DLL"));

      byte[]
        abZeroPads = new byte[4];

      storeEntryID.AddRange(abZeroPads);

      byte[]
        abOnes = new byte[4];
      storeEntryID.AddRange(abOnes);

      storeEntryID.AddRange(new byte[16] 
        {0x1b, 0x55, 0xfa, 0x20, 0xaa, 0x66, 
        0x11, 0xcd, 0x9b, 0xc8, 0x00, 0xaa, 
        0x00, 0x2f, 0xc4, 0x5a});

      // BitConverter writes ulFlags in the machine's byte order.
      storeEntryID.AddRange(BitConverter.GetBytes(ulFlags));
      // With Encoding.ASCII, any non-ASCII character in the DNs becomes '?'.
      storeEntryID.AddRange(Encoding.ASCII.GetBytes(serverDN));

      byte[]
        nul1 = new byte[1];
      storeEntryID.AddRange(nul1);

      storeEntryID.AddRange(Encoding.ASCII.GetBytes(mailboxDN));

      byte[]
        nul2 = new byte[1];

      storeEntryID.AddRange(nul2);
    
        return (byte[]) storeEntryID.ToArray(typeof(byte));
    }

    private string ByteString(byte[] arr) {
      string
        ret = "";
      foreach (byte @byte in arr) {
        ret += @byte.ToString("X2").ToLower();
      }

      return ret;
    }

    private void WritePropTag(RegistryKey sectionKey, PropTag tag, 
      object val) {
      sectionKey.SetValue(TagName(tag), val);
    }

    private string TagName(PropTag tag) {
      // The two 16-bit halves of the hex tag are swapped: 0x3001001F gives "3001001F", which
      // becomes the value name "001F3001".
      string
        propTagAsString = ((uint) tag).ToString("X8"),
        propTagRev = propTagAsString.Substring(4);
      propTagRev += propTagAsString.Substring(0, 4);

      return propTagRev;
    }

    public void Delete() {
      try {
        // Errors are swallowed, so Delete is harmless on a profile that was never applied.
        Profiles.DeleteProfile(Name, 0);
      } catch { ; }
    }

	  #region IDisposable Members

	  public void Dispose() {
		  // An exception in any step is swallowed and the steps after it are skipped.
		  try {
			  Delete();
			  using (RegistryKey 
					  localUser = Registry.CurrentUser) {

				  localUser.DeleteSubKeyTree(ProfileString);
				  localUser.Close();
			  }

			  GC.SuppressFinalize(this);
		  }
		  catch (Exception) { ; }
	  }

	  #endregion
  }
}
