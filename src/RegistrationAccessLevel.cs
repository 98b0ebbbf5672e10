/*
 * Stores an access level string in a one-line text file and ties it to a MAC address with an MD5
 * hex digest of the level, the address and a fixed suffix. The file path is static state set by
 * SetFilename, which must be called before anything else. SetAccessLevel writes "level:hash".
 * GetAccessLevel reads the first line, splits it at fixed offsets and returns the level only when
 * the recomputed digest matches; otherwise it returns "". Reading and writing are skipped when
 * GB.online is true, and file errors are logged rather than thrown.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using System.Diagnostics;  // for Process
using Debug = UnityEngine.Debug;

using System.IO;

public class RegistrationAccessLevel
{
  /// <summary>
  /// Empty until SetFilename runs, and File.Exists returns false for an empty path.
  /// </summary>
  protected static String filename = "";

  public static void SetFilename(String _filename)
  {
    filename = _filename;
  }

  public static Boolean Exists()
  {
    return System.IO.File.Exists(filename);
  }

  public static void DeleteAccessLevelFile()
  {
    _DeleteAccessLevelFile();
  }

  public static String GetAccessLevel(String macAddress)
  {
    return _GetAccessLevel(macAddress);
  }

  public static void SetAccessLevel(String accessLevel, String macAddress)
  {
    _SetAccessLevel(accessLevel, macAddress);
  }

  protected static String _GetAccessLevel(String macAddress)
  {
    // make sure that there is an access level file
    if (Exists() == false)
    {
      return "";
    }

    // load the access level string; containing the access level and a hash
    String accessLevelData = LoadAccessLevelData();

    // get access level
    String accessLevel = "";
    String hash = "";
    // The level is the first six characters, index 6 is skipped as the separator, and the hash is
    // the rest. For example, "abcdef:" plus 32 hex digits gives level "abcdef" and that digest.
    // Data shorter than 8 characters leaves the hash empty, which never matches a 32-character
    // digest.
    if (accessLevelData.Length >= 6)
    {
      accessLevel = accessLevelData.Substring(0, 6);
    }
    if (accessLevelData.Length >= 8)
    {
      // Substring(7) runs to the end of the line, so any trailing characters make the comparison
      // fail.
      hash = accessLevelData.Substring(7);
    }

    // test the hash
    if (hash == GetMD5Hash(accessLevel + macAddress + "eclipse"))
    {
      return accessLevel;
    }

    // not valid
    return "";
  }

  protected static void _SetAccessLevel(String accessLevel, String macAddress)
  {
    // The read side takes exactly six characters before the separator, so only six-character
    // levels read back.
    SaveAccessLevelData(accessLevel + ":" + GetMD5Hash(accessLevel + macAddress + "eclipse"));
  }

  protected static void _DeleteAccessLevelFile()
  {
    try
    {
      File.Delete(filename);
    }
    catch
    {
      Debug.Log("could not delete access level file");
    }
  }

  protected static void SaveAccessLevelData(String data)
  {
    // While GB.online is true nothing is written to disk.
    if (GB.online)
    {
      return;
    }

    try
    {
      String[] list = new String[1];
      list[0] = data;
      File.WriteAllLines(filename, list);
      if ((UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer) || (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor))
      {
        // On macOS, chmod 666 makes the file readable and writable by every user. Double quotes in
        // the path are backslash-escaped inside the quoted argument.
        Process.Start("chmod", " 666 \"" + filename.Replace("\"", "\\\"") + "\"");
      }
    }
    catch
    {
      Debug.Log("could not save access level data");
    }
  }

  protected static String LoadAccessLevelData()
  {
    // Returning "" here makes _GetAccessLevel report no level.
    if (GB.online)
    {
      return "";
    }

    String data = "";
    try
    {
      StreamReader reader = File.OpenText(filename);
      // Only the first line is read. If opening fails, data stays "".
      data = reader.ReadLine();
      reader.Close();
    }
    catch
    {
      Debug.Log("could not load access level data");
    }
    return data;
  }

  protected static String GetMD5Hash(String input)
  {
    // Produces the MD5 of the UTF-8 bytes as 32 lowercase hex characters. "x2" already yields
    // lowercase, so ToLower changes nothing.
    MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
    byte[] bs = System.Text.Encoding.UTF8.GetBytes(input);
    bs = x.ComputeHash(bs);
    System.Text.StringBuilder s = new System.Text.StringBuilder();
    foreach (byte b in bs)
    {
      s.Append(b.ToString("x2").ToLower());
    }
    String password = s.ToString();
    return password;
  }
}
