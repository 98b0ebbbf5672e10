/*
 * Keeps registration details in a binary file with a fixed layout. Byte 0 is the registration
 * type. Bytes 1–6 hold day, month and year as two decimal digits each, with day and month
 * zero-based and the year counted from 2000. Bytes 7–18 hold twelve values derived from MAC
 * address characters, and an optional zero-terminated order ID and email follow. Every getter and
 * setter rereads the file through LoadRegistrationData, which falls back to 19 zero bytes when
 * GB.online is true or reading fails. SetFilename must be called first.
 */
using System;
using System.Diagnostics;  // for Process
using Debug = UnityEngine.Debug;

using System.IO;

public class RegistrationData
{
  protected static String filename = "";

  public static void SetFilename(String _filename)
  {
    filename = _filename;
  }

  public static Boolean Exists()
  {
    return System.IO.File.Exists(filename);
  }

  public static int GetRegistrationType()
  {
    return _GetRegistrationType();
  }

  public static DateTime GetRegistrationDate()
  {
    return _GetRegistrationDate();
  }

  public static void SetRegistrationDate(DateTime registrationDate)
  {
    _SetRegistrationDate(registrationDate);
  }

  public static Boolean CompareMACAddresses(String MACAddress, Boolean homeUser)
  {
    return _CompareMACAddresses(MACAddress, homeUser);
  }

  public static void GetOrderIDAndEmailAddress(out String orderID, out String emailAddress)
  {
    _GetOrderIDAndEmailAddress(out orderID, out emailAddress);
  }

  public static void SetRegistration(int registrationType, DateTime registrationDate, String MACAddress)
  {
    _SetRegistration(registrationType, registrationDate, MACAddress);
  }

  public static void SetRegistration(int registrationType, DateTime registrationDate, String MACAddress, String orderID, String emailAddress)
  {
    _SetRegistration(registrationType, registrationDate, MACAddress, orderID, emailAddress);
  }

  public static void DeleteRegistrationFile()
  {
    _DeleteRegistrationFile();
  }

  protected static int _GetRegistrationType()
  {
    Byte[] bytes;
    // If the file could not be read, this is the zero default.
    LoadRegistrationData(out bytes);

    // return the registration type
    return bytes[0];
  }

  protected static DateTime _GetRegistrationDate()
  {
    Byte[] bytes;
    LoadRegistrationData(out bytes);

    // get the date; day, month, year
    int day = (bytes[1] * 10) + bytes[2];
    int month = (bytes[3] * 10) + bytes[4];
    int year = (bytes[5] * 10) + bytes[6];

    // create a date to return
    DateTime result = new DateTime(year + 2000, month + 1, day + 1);

    return result;
  }

  protected static void _SetRegistrationDate(DateTime registrationDate)
  {
    Byte[] bytes;
    LoadRegistrationData(out bytes);

    // Loading first keeps the type and MAC bytes. Each value is split into digits, so day 25
    // becomes 24 and is stored as 2 and 4.
    int day = registrationDate.Day - 1;
    int month = registrationDate.Month - 1;
    int year = registrationDate.Year - 2000;

    bytes[1] = (Byte)(day / 10);
    bytes[2] = (Byte)(day - (bytes[1] * 10));
    bytes[3] = (Byte)(month / 10);
    bytes[4] = (Byte)(month - (bytes[3] * 10));
    bytes[5] = (Byte)(year / 10);
    bytes[6] = (Byte)(year - (bytes[5] * 10));

    SaveRegistrationData(bytes);
  }

  protected static Boolean _CompareMACAddresses(String MACAddress, Boolean homeUser)
  {
    // Before reading the file, this returns true when a marker file exists at a fixed path
    // relative to Unity's dataPath and today's date falls before a fixed month of a fixed year.
    if (System.IO.File.Exists(UnityEngine.Application.dataPath + "/../../TimezAttackData/network.bin"))
    {
      DateTime today = System.DateTime.Today;
      if (today.Year == 2010)
      {
        // before September 2010
        if (System.DateTime.Today.Month < 9)
        {
          return true;
        }
      }
    }

    Byte[] bytes;
    LoadRegistrationData(out bytes);
    // Twelve '0' characters are appended so indexes 0–11 stay in range for short input. Each
    // character is compared as its code minus '0', so digits map to 0–9 and letters to larger
    // values ('A' gives 17). All twelve positions are checked.
    String MACAddressAlphaNumerics = KeepAlphaNumerics(MACAddress) + "000000000000";
    Boolean same = true;
    for (int i = 0; i < 12; i++)
    {
      if (bytes[i + 7] != (MACAddressAlphaNumerics[i] - '0'))
      {
        same = false;
      }
    }
    return same;
  }

  protected static void _GetOrderIDAndEmailAddress(out String orderID, out String emailAddress)
  {
    orderID = "";
    emailAddress = "";
    Byte[] bytes;
    LoadRegistrationData(out bytes);

    // A record of only 19 bytes or fewer has no order ID or email.
    if (bytes.Length <= 19)
    {
      return;
    }

    // Bytes are read as characters up to a zero byte or the end of the data. The increment after
    // the loop skips the terminator.
    int position = 19;
    while (position < bytes.Length)
    {
      if (bytes[position] == 0)
      {
        break;
      }

      orderID += (char)(bytes[position++]);
    }
    position++;

    while (position < bytes.Length)
    {
      if (bytes[position] == 0)
      {
        break;
      }

      emailAddress += (char)(bytes[position++]);
    }
  }

  protected static void _SetRegistration(int registrationType, DateTime registrationDate, String MACAddress)
  {
    Debug.Log("Set Registration: registrationType=" + registrationType.ToString() + "; registrationDate=" + registrationDate.ToString() + "MACAddress: " + MACAddress);
    // A fresh 19-byte base record is built rather than loaded.
    Byte[] bytes = new Byte[19];

    // registration type
    bytes[0] = (Byte)registrationType;

    // convert DateTime into day, month and year
    int day = registrationDate.Day - 1;
    int month = registrationDate.Month - 1;
    int year = registrationDate.Year - 2000;

    // date
    bytes[1] = (Byte)(day / 10);
    bytes[2] = (Byte)(day - (bytes[1] * 10));
    bytes[3] = (Byte)(month / 10);
    bytes[4] = (Byte)(month - (bytes[3] * 10));
    bytes[5] = (Byte)(year / 10);
    bytes[6] = (Byte)(year - (bytes[5] * 10));

    // mac address
    String MACAddressAlphaNumerics = KeepAlphaNumerics(MACAddress);
    // Nothing is saved unless the address reduces to exactly 12 letters and digits.
    if (MACAddressAlphaNumerics.Length != 12)
    {
      return;
    }
    for (int i = 0; i < 12; i++)
    {
      bytes[i + 7] = (Byte)(MACAddressAlphaNumerics[i] - '0');
    }

    // save registration data
    SaveRegistrationData(bytes);
  }

  protected static void _SetRegistration(int registrationType, DateTime registrationDate, String MACAddress, String orderID, String emailAddress)
  {
    _SetRegistration(registrationType, registrationDate, MACAddress);

    Debug.Log("Set Registration: orderID=" + orderID + "; emailAddress=" + emailAddress);
    Byte[] bytes;
    LoadRegistrationData(out bytes);

    int size = bytes.Length + orderID.Length + 1 + emailAddress.Length + 1;
    Byte[] newBytes = new Byte[size];

    for (int i = 0; i < 19; i++)
    {
      newBytes[i] = bytes[i];
    }

    for (int i = 0; i < orderID.Length; i++)
    {
      // Each character is cast to a byte, so only its low 8 bits are kept.
      newBytes[i + 19] = (Byte)(orderID[i]);
    }

    int position = 19 + orderID.Length;
    // These zero terminators are what _GetOrderIDAndEmailAddress stops on.
    newBytes[position++] = 0;
    for (int i = 0; i < emailAddress.Length; i++)
    {
      newBytes[i + position] = (Byte)(emailAddress[i]);
    }
    newBytes[position + emailAddress.Length] = 0;

    SaveRegistrationData(newBytes);
  }

  protected static void _DeleteRegistrationFile()
  {
    try
    {
      File.Delete(filename);
    }
    catch
    {
      Debug.Log("could not delete registration file");
    }
  }

  protected static void SaveRegistrationData(Byte[] data)
  {
    if (GB.online)
    {
      return;
    }

    // save binary file
    try
    {
      // OpenOrCreate writes from the start of any existing file.
      FileStream fileStream = new FileStream(filename, FileMode.OpenOrCreate);
      BinaryWriter binaryWriter = new BinaryWriter(fileStream);
      binaryWriter.Write(data);
      binaryWriter.Close();
      fileStream.Close();
      if ((UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer) || (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor))
      {
        Process.Start("chmod", " 666 \"" + filename.Replace("\"", "\\\"") + "\"");
      }
    }
    catch
    {
      Debug.Log("could not save registration file");
    }
  }

  protected static void LoadRegistrationData(out Byte[] data)
  {
    // Starting with 19 zero bytes lets callers index 0–18 when online or when loading fails. A
    // successful read replaces the array with the whole file, whatever its length.
    data = new Byte[19];

    if (GB.online)
    {
      return;
    }

    // load binary file
    try
    {
      FileStream fileStream = new FileStream(filename, FileMode.Open);
      BinaryReader binaryReader = new BinaryReader(fileStream);
      data = binaryReader.ReadBytes((int)(fileStream.Length));
      binaryReader.Close();
      fileStream.Close();
    }
    catch
    {
      Debug.Log("could not load registration file");
    }
  }

  /// <summary>
  /// Keeps ASCII letters and digits only, so separators drop out: "00:1A-2B" becomes "001A2B".
  /// </summary>
  protected static String KeepAlphaNumerics(String input)
  {
    String output = "";
    for (int i = 0; i < input.Length; i++)
    {
      if ((input[i] >= '0') && (input[i] <= '9') || ((input[i] >= 'A') && (input[i] <= 'Z')) || ((input[i] >= 'a') && (input[i] <= 'z')))
      {
        output += input[i];
      }
    }
    return output;
  }
}
