using UnityEngine;
using System;
using System.Xml;
using System.Runtime.InteropServices;

//*******************************************************************
// Each instance of GameFileContents is a data structure that represents
// the contents of the save file that will hold the player's scores
// and info state.  Whenever the game gets saved, the GameFileContents are
// encoded into text and saved.  Whenever the game gets loaded, the
// GameFileContents structure gets decoded from text and loaded.
//
// gameName is the name of the parent sub-directory of the game save directry.
// studentName is the name of the player
// options is the GameOptions structure containing the user set up window and
// display preferences, such as resolution, window or fullscreen, camera mode,
// volume and brightness.
// factPairs is an array of arrays representing all of the possible fact pairs
// timeserStats are the statistics for each timezattack level or practice station
// whichCheckpoint indicates how much of the storyline has been completed.
// levelLock stores what level lock the student uses
// currentWorld stores what world the student is using

//*******************************************************************
public class GameFileContents {
	public string gameName;
	public string studentName;
	public GameOptions options;

	// fact pairs
	public GameFileFactPair[,] factPairs;
	public GameFileTimeserStats[] timeserStats; // timeserStats and extras stats
	public int whichCheckpointReached;
	public int levelLock;
	public int currentWorld;
	public int repeat;
	public int repeatTimeser;
	public int[] repeatTimesee;
	public int repeatBasketMarker;
	public int repeatMiniBossMarker;
	public int[] timeserOrder;
	public float baseAnswerTime;

	[DllImport("CompressGame", EntryPoint = "_CompressGame")]
	private static extern string _CompressGame(string game);

	[DllImport("CompressGame", EntryPoint = "_DecompressGame")]
	private static extern string _DecompressGame(string compressedGame);

	public GameFileContents (string _name)
	{
		gameName = string.Copy (_name);
		studentName = string.Copy(_name);
		options = new GameOptions();
		factPairs = new GameFileFactPair[12, 12];
		timeserStats = new GameFileTimeserStats[12];

		//start with zero minute played on practice stations as well as zero num of attempts and challenges
		for (int i = 0 ; i < 12 ; i++) {
			timeserStats[i] = new GameFileTimeserStats();
			timeserStats[i].numMinutesOnTimeser = 0;
			timeserStats[i].attempts = 0;
			timeserStats[i].challenges = 0;
			timeserStats[i].finished = 0;
			timeserStats[i].skip = 0;

			//start with zero attempts, zero successes, and false for completed
			for (int j = 0 ; j < 12 ; j++) {
				factPairs[i, j] = new GameFileFactPair();
				factPairs[i, j].attempts = 0;
				factPairs[i, j].successes = 0;
				factPairs[i, j].completed = 0;
			}
		}

		//Practice stations 1 and 10 are a-ok by default
		timeserStats [0].finished = 1;
		timeserStats [9].finished = 1;
		whichCheckpointReached = 0;
		levelLock = 0;
		currentWorld = 0;
		repeat = 0;
		// Repeat state only reaches the save when repeat is above 0.
		repeatTimeser = 2;
		repeatTimesee = new int[12];
		repeatBasketMarker = 0;
		repeatMiniBossMarker = 0;

		// Ten entries holding timesers 2 to 9, 11 and 12; 1 and 10 are left out.
		timeserOrder = new int[] { 2, 3, 4, 5, 6, 7, 8, 9, 11, 12};

		// Seconds allowed per answer by default; the fixed-width form stores it with two integer
		// digits, so values of 100 or more do not fit.
		baseAnswerTime = 3.75f;
	}

	// Encode
	// Encode the GameFile string structure as an
	// xml structure so that the same encoding routines can be shared with the server.
	public string EncodeToXMLString() {
		string temp = "<?xml version='1.0' encoding='UTF-8' ?>\n";
		temp += "<GameSession game='TimezAttack' version='6'>\n";
		temp += "<Name encoding='UTF-8'></Name>\n";

		// optins: start with, and including the first quot at the end
		temp += "<Options resx='"+options.resX+"' resy='"+options.resY+"' fullscreen='";
		// window 0 is written as fullscreen='true' and camera 0 as easycamera='true'; the decoder
		// maps these back the same way, so both sides must change together.
		if (options.window == 0) {
			temp += "true";
		} else {
			temp += "false";
		}

		temp += "' easycamera='";
		if (options.camera == 0) {
			temp += "true";
		} else {
			temp += "false";
		}

		// continue with the volume marker and its number, the brightness marker and its number,  and end with the carat
		temp += "' volume='"+options.volume+"' brightness='"+options.brightness+"' />\n";

		temp += "<TimeserOrder";
		// Only ten entries are written, matching the ten-element array from the constructor; the
		// decoder reads t1 to t10 back in the same order.
		for (int i = 0 ; i < 10; i++) // 1 and 10 are inconsequential
			temp += " t" + (i + 1) + "='" + timeserOrder[i] + "'";
		temp += " />\n";

		temp += "<BaseAnswerTime BaseAnswerTime='"+baseAnswerTime+"' />\n";

		temp += "<CurrentWorld CurrentWorld='" + currentWorld + "' />\n";
		temp += "<Checkpoint Checkpoint='" + whichCheckpointReached + "' />\n";

		// encode the Repeat conditions if applicable
		if (repeat > 0) {
			int numTimesees = 0;
			for (int i = 0 ; i < 12 ; i++) {
				if (repeatTimesee[i] > 0) {
					numTimesees++;
				}
			}
			temp += "<Repeat timeser='"+repeatTimeser+"' numtimesees='"+numTimesees+"'";
			int rCount = 1;
			for (int i = 0 ; i < 12 ; i++) {
				if (repeatTimesee[i] > 0) {
					// rCount++ numbers the attributes r1, r2, ... consecutively over only the
					// flagged timesees, e.g. flags at indexes 2 and 7 give r1='3' r2='8', matching
					// numtimesees for the decoder.
					temp += " r"+rCount+++"='"+(i+1)+"'";
				}
			}
			temp += " />\n";
		}

		// loop through the levels of the structure, starting with data pertaining to timeserStats/extras and factPairs
		for (int j = 0; j < 12 ; j++) {
			int worldIndex = j + 1;
			//don't include any info on timeser 1 or 10
			if ((worldIndex == 1) || (worldIndex == 10)) {
				continue;
			}
			// start with the corresponding timeserStats/extras data including the first quot a the end
			temp += "<Timeser_"+worldIndex+" min='" + timeserStats[j].numMinutesOnTimeser + "' att='" + timeserStats[j].attempts + "' chall='" + timeserStats[j].challenges + "' fin='";
			if (timeserStats[j].finished > 0) {
				temp += "true";
			} else {
				temp += "false";
			}

			// continue with the finished marker and including the second quot at the end
			temp += "' skip='";
			if (timeserStats[j].skip > 0) {
				temp += "true";
			} else {
				temp += "false";
			}

			temp += "'>\n";

			//loop through the factPair corresponding to the present timeserStats
			for (int k = 0 ; k < 12 ; k++) {
				int factPairIndex = k + 1;
				// start with the attempt/success data
				temp += "<Timesee_"+factPairIndex+" att='" + factPairs[j,k].attempts + "' succ='" + factPairs[j,k].successes + "' fin='";
				if (factPairs[j,k].completed > 0) {
					temp += "true";
				} else {
					temp += "false";
				}
				temp += "' />\n";
			}

			temp += "</Timeser_"+worldIndex+">\n";
		}


		temp += "</GameSession>\n";

		return temp;
	}

	public string EncodeToString() {
		// Start encoding the x-site level timeser stats info.  Include ahead of it the version info.
		string encodedTimeserStats = "";
		for (int i = 0; i < 12; i++) {
			encodedTimeserStats += timeserStats[i].EncodeToString();
		}

		// Encode the fact pairs info.
		string encodedFactPairs = "";
		for (int i = 0; i < 12; i++) {
			for (int j = 0; j < 12; j++) {
				encodedFactPairs += factPairs[i,j].EncodeToString();
			}
		}

		string encodedRepeatTimesees = "";
		for (int i = 0; i < 12; i++) {
			encodedRepeatTimesees += repeatTimesee[i].ToString("0");
		}

		string encodedTimeserOrder = "";
		for (int i = 0 ; i < 10 ; i++) {
			encodedTimeserOrder += timeserOrder[i].ToString("00");
		}

		string temp = "1" + options.EncodeToString() +
					encodedFactPairs + encodedTimeserStats +
					whichCheckpointReached.ToString ("0") +
					currentWorld.ToString ("0") +
					repeat.ToString ("0") +
					repeatTimeser.ToString ("00") +
					encodedRepeatTimesees +
					encodedTimeserOrder +
					baseAnswerTime.ToString ("00.00");

		// The fixed-width string built above is never returned; only the XML form is compressed
		// and saved, so changes to EncodeToString's layout do not reach the save file.
		return _CompressGame(EncodeToXMLString());
	}


	public void DecodeFromString (string s) {
		// A 616 character string starting with version '1' is the old fixed-width format;
		// anything else is treated as compressed XML.
		if (s != null && s.Length == 616 && s[0] == '1') {
			int index = 1;
			options.DecodeFromString (s.Substring(index, 21));
			index += 21;

			// Load the factPairs
			for (int i = 0; i < 12; i++) {
				for (int j = 0; j < 12; j++) {
					factPairs[i,j].DecodeFromString(s.Substring(index, 3));
					index += 3;
				}
			}

			//Load the timeserStats
			for (int i = 0; i < 12; i++) {
				timeserStats[i].DecodeFromString(s.Substring(index, 10));
				index += 10;
			}

			whichCheckpointReached = Convert.ToInt32 (s.Substring (index, 1));
			index++;

			currentWorld = Convert.ToInt32 (s.Substring (index, 1));
			index++;

			repeat = Convert.ToInt32 (s.Substring (index, 1));
			index++;

			repeatTimeser = Convert.ToInt32 (s.Substring (index, 2));
			index += 2;

			for (int i = 0; i < 12; i++) {
				repeatTimesee [i] = Convert.ToInt32 (s.Substring (index, 1));
				index++;
			}

			// Load the preferred timeserOrders
			for (int i = 0; i < 10; i++) {
				timeserOrder[i] = Convert.ToInt32 (s.Substring (index, 2));
				index += 2;
			}

			// Five characters such as "03.75" from the "00.00" format; the parse uses the current
			// culture, as does the XML value for BaseAnswerTime.
			baseAnswerTime = (float)Convert.ToDouble(s.Substring(index, 5));
			index += 5;

			Debug.Log ("Decoding from SDB format...");
			Debug.Log ("[" + s + "]");
			Debug.Log ("currentWorld: " + currentWorld);
		} else {
			Debug.Log ("DECOMPRESSING XML...");
			string xmlStr = "";
			// An empty or null input skips the native call and ends in the unidentified-file
			// branch.
			if (s != null && s.Length > 0) {
				xmlStr = _DecompressGame (s);
			}

			// Ordinal comparison so the header check does not depend on the current culture.
			if (xmlStr != null && xmlStr.StartsWith("<?xml", StringComparison.Ordinal)) {
				Debug.Log ("USING XML...");
				Debug.Log (xmlStr);
				DecodeFromXmlString (xmlStr);
			} else {
				Debug.Log("unidentified game file:\n[" + s + "]\nend of game file\n");
				Debug.Log ("decompressed game file:\n[" + xmlStr + "]\nend of game file\n");
			}
		}
	}

	/// <summary>
	/// Fills atts with the attributes of the first element with this tag; returns false and leaves
	/// atts untouched when there is none.
	/// </summary>
	protected static bool GetAttributeCollection(XmlDocument doc, ref XmlAttributeCollection atts, string name) {
		if (doc.GetElementsByTagName(name).Count == 0) {
			return false;
		}
		atts = doc.GetElementsByTagName(name)[0].Attributes;
		return true;
	}

	public void DecodeFromXmlString(string xml) {
		XmlDocument doc = new XmlDocument();
		// No resolver, so external entities and DTDs in the save are not fetched while loading.
		doc.XmlResolver = null;

		XmlAttributeCollection atts = null;
		bool isValid = true;
		// A save that is not well-formed XML is logged and leaves every field at its current
		// value.
		try {
			doc.LoadXml(xml);
		} catch {
			isValid = false;
		}

		if (!isValid) {
			Debug.Log("xml not well-formed:\n" + xml + "\nend of xml\n");
			return;
		}


		// One failure in this block skips every later field in it, so fields already read stay
		// updated and the rest keep their previous values.
		try {
			if (GetAttributeCollection(doc,ref atts,"Options")) {
				options.resX = Convert.ToInt32(atts.GetNamedItem("resx").Value);
				options.resY = Convert.ToInt32(atts.GetNamedItem("resy").Value);
				// aspect is not stored in the XML, so it is reset to 0 on every XML load.
				options.window = (atts.GetNamedItem("fullscreen").Value == "true") ? 0 : 1;
				options.aspect = 0;
				options.camera = (atts.GetNamedItem("easycamera").Value == "true") ? 0 : 1;
				options.volume = (float)Convert.ToDouble(atts.GetNamedItem("volume").Value);
				options.brightness = (float)Convert.ToDouble(atts.GetNamedItem("brightness").Value);
			}

			// Import the preferred timeserOrders
			if (GetAttributeCollection (doc, ref atts, "TimeserOrder")) {
				for (int s = 0; s < 10; s++) {
					string what = "t" + (s + 1);
					timeserOrder [s] = Convert.ToInt32 (atts.GetNamedItem (what).Value);
				}
			}

			if (GetAttributeCollection (doc, ref atts, "BaseAnswerTime")) {
				baseAnswerTime = (float)Convert.ToDouble(atts.GetNamedItem("BaseAnswerTime").Value);
			}

			if (GetAttributeCollection (doc, ref atts, "CurrentWorld")) {
				currentWorld = Convert.ToInt32 (atts.GetNamedItem ("CurrentWorld").Value);
			}

			if (GetAttributeCollection (doc, ref atts, "Checkpoint")) {
				whichCheckpointReached = Convert.ToInt32 (atts.GetNamedItem ("Checkpoint").Value);
			}



			for (int i = 0 ; i < 12 ; i++) {
				int timeser = i + 1;
				// don't import any info on timeser 1 or 10
				if ((timeser == 1) || (timeser == 10)) {
					continue;
				}

				// A missing Timeser_N element gives a null node; DecodeTimeserFromXmlString
				// catches the resulting exception itself, so the other timesers still load.
				DecodeTimeserFromXmlString(timeser,doc.GetElementsByTagName("Timeser_" + timeser)[0]);
			}
		} catch {
			Debug.Log("xml not valid:\n" + xml + "\nend of xml\n");
		}

		// Since the Repeat data is optional, we allow it to not exist without raising an erroor.
		repeat = 0;
		try {
			if (GetAttributeCollection (doc, ref atts, "Repeat")) {
				repeat = 1;
				repeatTimeser = Convert.ToInt32(atts.GetNamedItem("timeser").Value);
				int numTimesees = Convert.ToInt32(atts.GetNamedItem("numtimesees").Value);
				for (int i = 0 ; i < 12 ; i++) {
					repeatTimesee[i] = 0;
				}
				for (int i = 0 ; i < numTimesees ; i++) {
					int timesee = Convert.ToInt32(atts.GetNamedItem("r" + (i+1)).Value);
					// Each rN holds a 1-based timesee number, so r values must be 1 to 12;
					// anything else throws here and the catch stops reading the remaining r
					// attributes.
					repeatTimesee[timesee - 1] = 1;
				}
			}
		} catch {
		}
	}

	public void DecodeTimeserFromXmlString(int timeser,XmlNode node) {
		try {
			XmlAttributeCollection atts = node.Attributes;
			timeserStats[timeser-1].numMinutesOnTimeser = Convert.ToInt32(atts.GetNamedItem("min").Value);
			timeserStats[timeser-1].attempts = Convert.ToInt32(atts.GetNamedItem("att").Value);
			timeserStats[timeser-1].challenges = Convert.ToInt32(atts.GetNamedItem("chall").Value);
			timeserStats[timeser-1].finished = (atts.GetNamedItem("fin").Value == "true") ? 1 : 0;
			timeserStats[timeser-1].skip = (atts.GetNamedItem("skip").Value == "true") ? 1 : 0;

			XmlNodeList nodes = node.ChildNodes;
			for (int i = 0 ; i < 12 ; i++) {
				int timesee = i + 1;
				string what = "Timesee_" + timesee;
				// Children are matched by name rather than position, so Timesee elements may
				// appear in any order and missing ones keep their old values.
				for (int j = 0 ; j < nodes.Count; j++)  {
					if (nodes[j].Name == what) {
						DecodeTimeseeFromXmlString(timeser,timesee,nodes[j]);
						break;
					}
				}
			}

		} catch {
			Debug.Log("xml not valid, timeser\n");
		}
	}

	/// <summary>
	/// timeser and timesee are 1-based, 1 to 12.
	/// </summary>
	public void DecodeTimeseeFromXmlString(int timeser, int timesee, XmlNode node) {
		try {
			XmlAttributeCollection atts = node.Attributes;
			factPairs[timeser-1,timesee-1].attempts = Convert.ToInt32(atts.GetNamedItem("att").Value);
			factPairs[timeser-1,timesee-1].successes = Convert.ToInt32(atts.GetNamedItem("succ").Value);
			factPairs[timeser-1,timesee-1].completed = (atts.GetNamedItem("fin").Value == "true") ? 1 : 0;
		} catch {
			Debug.Log("xml not valid, timesee\n");
		}
	}

}
