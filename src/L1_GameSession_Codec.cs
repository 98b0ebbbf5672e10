// L1_GameSession_Codec

/**

The L1_GameSession_Codec class contains static routines to
handle import and export of session data to and from text.
It parses the older fixed-width session format as well as
generating and parsing xml.

**/

using UnityEngine;
using System;
using System.Xml;    // Xml classes

/// <summary>
/// Converts a session-data value to and from text: a packed 616-character digit string that can
/// only be read, and an XML document that can be both written and read. The public methods are thin
/// wrappers that forward to protected implementations, and every method works only on the caller's
/// session value, so the class holds no state. The XML reader parses the whole document first, then
/// fills each section only if its element is present, using small attribute helpers that return
/// false, 0 or an empty string when an attribute is missing. Timeser 1 and 10 are skipped on both
/// write and read, so their stats and fact pairs never pass through XML.
/// </summary>
internal class L1_GameSession_Codec
{
   // constructor
   public L1_GameSession_Codec()
   {
   }
   
   /// <summary>
   /// Reads the older fixed-width format. Invalid input is logged, the session data is left
   /// untouched and false returned.
   /// </summary>
   public static bool ImportSDB( string sdb, ref L1_SessionDataType sessionData )
   {
      return _ImportSDB( sdb, ref sessionData );
   }

   /// <summary>
   /// Returns false only when the text cannot be parsed as XML; content errors after parsing are
   /// logged, and the fields written so far are kept.
   /// </summary>
   public static bool ImportXML( string xml, ref L1_SessionDataType sessionData )
   {
      // does not use backwards compatibility

      return _ImportXML( xml, ref sessionData );
   }

   /// <summary>
   /// The returned string is built by concatenation, and the XML is never validated or reparsed
   /// here.
   /// </summary>
   public static string ExportXML( L1_SessionDataType sessionData )
   {
      // does not use backwards compatibility

      return _ExportXML( sessionData );
   }
   
   
   /// <summary>
   /// Reads fixed-width fields with a running index, sdbIdx. Total length: 1 version character + 21
   /// BuildA + 12×12×3 = 432 fact pairs + 12×10 = 120 timeser stats + 17 BuildC + 20 BuildD + 5
   /// BuildE = 616. Only the length and the first character are checked up front, so a non-numeric
   /// field throws out of this method after earlier fields have already been written.
   /// </summary>
   protected static bool _ImportSDB( string sdb, ref L1_SessionDataType sessionData )
   {
      // this is a yucky algorithm that should be completely
      // rewritten as xml

      if ( sdb == null || sdb.Length != 616 || sdb[0] != '1' )
      {
         // not good data
         LM_ErrorManager.Error( "L1_GameSession", "invalid sdb file: [" + sdb + "]\n" );
         // The session data has not been touched when this early return is taken.
         return false;
      }

      // [0] = 1 version (since this is the beta version, it is 1)
      
      int sdbIdx = 1;   // leap over version
      
      // BuildA:
      
      int elemBuildA_window = System.Convert.ToInt32( sdb.Substring( sdbIdx + 8, 1 ) );
      int elemBuildA_easyCam = System.Convert.ToInt32( sdb.Substring( sdbIdx + 10, 1 ) );
      float elemBuildA_volume = (float) System.Convert.ToDouble( sdb.Substring( sdbIdx + 11, 5 ) );
      float elemBuildA_bright = (float) System.Convert.ToDouble( sdb.Substring( sdbIdx + 16, 5 ) );
      
      sessionData.options.windowed = ( elemBuildA_window==0 ? false : true );
      // The digit is inverted: '0' gives easyCamera true and any other digit gives false.
      sessionData.options.easyCamera = ( elemBuildA_easyCam!=0 ? false : true );
      sessionData.options.volume = elemBuildA_volume;
      sessionData.options.brightness = elemBuildA_bright;
      
      // Skips the whole BuildA block, so BuildB starts at index 22.
      sdbIdx += 21;
      
      // BuildB:
      
      int i, j, attempts, successes, completed;

      // Each of the 144 fact pairs takes three single-digit characters, in row-major order: [0,0],
      // [0,1] … [11,11].
      for( i=0; i<12; i++ )
      {
         for( j=0; j<12; j++ )
         {
            // Subtracting 48 turns an ASCII digit into its value, so '7' gives 7. A non-digit
            // character yields an out-of-range number rather than an exception.
            attempts = System.Convert.ToInt32( sdb[sdbIdx + 0] ) - 48;
            successes = System.Convert.ToInt32( sdb[sdbIdx + 1] ) - 48;
            completed = System.Convert.ToInt32( sdb[sdbIdx + 2] ) - 48;
            
            sessionData.factPairs[i,j].attempts = attempts;
            sessionData.factPairs[i,j].successes = successes;
            sessionData.factPairs[i,j].completed = ( completed <= 0 ? false : true );
            
            sdbIdx += 3;
         }
      }
      
      // Each timeser record is 10 characters: minutes (4), attempts (2), challenges (2), finished
      // (1), skip (1). For example, "0012030410" gives 12 minutes, 3 attempts, 4 challenges,
      // finished false and skip true.
      for( i=0; i<12; i++ )
      {
         int numMinutes = System.Convert.ToInt32( sdb.Substring( sdbIdx + 0, 4 ) );
         int timeserAttempts = System.Convert.ToInt32( sdb.Substring( sdbIdx + 4, 2 ) );
         int timeserChallenges = System.Convert.ToInt32( sdb.Substring( sdbIdx + 6, 2 ) );
         int finished = System.Convert.ToInt32( sdb.Substring( sdbIdx + 8, 1 ) );
         int skip = System.Convert.ToInt32( sdb.Substring( sdbIdx + 9, 1 ) );
         
         sessionData.timeserStats[i].numMinutesOnTimeser = numMinutes;
         sessionData.timeserStats[i].attempts = timeserAttempts;
         sessionData.timeserStats[i].challenges = timeserChallenges;
         sessionData.timeserStats[i].finished = ( finished <= 0 ? false : true );
         sessionData.timeserStats[i].skip = ( skip <= 0 ? false : true );
         
         sdbIdx += 10;
      }
      
      // BuildC:
      
      sessionData.whichCheckpointReached = System.Convert.ToInt32( sdb.Substring( sdbIdx, 1 ) );
      sdbIdx += 1;

      int lockedState = System.Convert.ToInt32( sdb.Substring( sdbIdx, 1 ) );
      sdbIdx += 1;

      // One digit both picks the current world and sets how many worlds are unlocked; any value
      // outside 0–4 falls back to CELL.
      switch ( lockedState )
      {
      case 0: sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.CELL; break;
      case 1: sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.DUNGEON; break;
      case 2: sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.MACHINE; break;
      case 3: sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.LAVA; break;
      case 4: sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.RUINS; break;
      default: sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.CELL; break;
      }
      
      // Unlocks are cumulative and only ever cleared here. A value of 3 selects LAVA and unlocks
      // Dungeon, Machine and Lava, and the Ruins flag keeps its previous value.
      if ( lockedState >= 1 ) sessionData.lockedDungeon = false;
      if ( lockedState >= 2 ) sessionData.lockedMachine = false;
      if ( lockedState >= 3 ) sessionData.lockedLava = false;
      if ( lockedState >= 4 ) sessionData.lockedRuins = false;
      
      int elemBuildC_repeat = System.Convert.ToInt32( sdb.Substring( sdbIdx, 1 ) );
      sdbIdx += 1;
            
      sessionData.repeat = ( elemBuildC_repeat <= 0 ? false : true );
      sessionData.repeatTimeser = System.Convert.ToInt32( sdb.Substring( sdbIdx, 2 ) );
      sdbIdx += 2;

      // One digit per timesee, stored as is; the XML export treats any value above 0 as selected.
      for( i=0; i<12; i++ )
      {
         sessionData.repeatTimesee[i] = System.Convert.ToInt32( sdb.Substring( sdbIdx, 1 ) );
         sdbIdx += 1;
      }
      
      // BuildD:
      
      for ( i = 0; i < 10; i++ )
      {
         // Ten two-digit entries, so "0712" gives 7 followed by 12.
         sessionData.timeserOrder[i] = System.Convert.ToInt32( sdb.Substring( sdbIdx, 2 ) );
         sdbIdx += 2;
      }
      
      // BuildE:
      
      sessionData.baseAnswerTime = (float) System.Convert.ToDouble( sdb.Substring( sdbIdx, 5 ) );
      sdbIdx += 5;
      // The index has reached 616 here, which matches the length check above.
      return true;
   }
   
   /// <summary>
   /// Writes the elements in a fixed order: Options, TimeserOrder, BaseAnswerTime, WorldLocks,
   /// CurrentWorld, Checkpoint, then Repeat only when repeat is set, then the nested Timeser
   /// blocks. Numbers go through ToString, which uses the current culture, the same culture the
   /// importer parses with.
   /// </summary>
   protected static string _ExportXML( L1_SessionDataType sessionData )
   {
      // XML documentation can found at: http://www.w3schools.com/

      string xmlBuild = "<?xml version='1.0' encoding='UTF-8' ?>\n";
      
      xmlBuild += "<GameSession game='TimezAttack' version='6'>\n";
   
      // The Name element is always written empty, and the importer never reads it.
      xmlBuild += "<Name encoding='UTF-8'></Name>\n";

      xmlBuild += "<Options residx='" + sessionData.options.resIdx.ToString() + "' windowed='";
      if ( sessionData.options.windowed == true ) xmlBuild += "true"; else xmlBuild += "false";
      xmlBuild += @"' easycamera='";
      if ( sessionData.options.easyCamera == true ) xmlBuild += "true"; else xmlBuild += "false";
      xmlBuild += @"' volume='" + sessionData.options.volume.ToString();
      xmlBuild += @"' brightness='" + sessionData.options.brightness.ToString();
      xmlBuild += @"' />" + "\n";
      
      xmlBuild += "<TimeserOrder";
      
      int i;
      for ( i = 0; i < 10; i++ )
      {
         // Produces attributes t1 through t10 from array slots 0 through 9; the importer reads the
         // same keys back.
         xmlBuild += @" t" + (i+1).ToString() + @"='" + sessionData.timeserOrder[i].ToString() + "'";
      }
      
      xmlBuild += " />\n";
      
      xmlBuild += "<BaseAnswerTime BaseAnswerTime='" + sessionData.baseAnswerTime.ToString() + "' />\n";
      
      xmlBuild += "<WorldLocks";
      xmlBuild += " Dungeon='" + ( sessionData.lockedDungeon == true ? "true" : "false" ) + "'";
      xmlBuild += " Machine='" + ( sessionData.lockedMachine == true ? "true" : "false" ) + "'";
      xmlBuild += " Lava='" + ( sessionData.lockedLava == true ? "true" : "false" ) + "'";
      xmlBuild += " Ruins='" + ( sessionData.lockedRuins == true ? "true" : "false" ) + "'";
      
      xmlBuild += " Desert='" + ( sessionData.lockedDesert == true ? "true" : "false" ) + "'";
      xmlBuild += " Atlantis='" + ( sessionData.lockedAtlantis == true ? "true" : "false" ) + "'";
      xmlBuild += " Swamp='" + ( sessionData.lockedSwamp == true ? "true" : "false" ) + "'";
      xmlBuild += " Tech='" + ( sessionData.lockedTech == true ? "true" : "false" ) + "'";
      xmlBuild += " Skeet='" + ( sessionData.lockedSkeet == true ? "true" : "false" ) + "'";
      xmlBuild += " Arena='" + ( sessionData.lockedArena == true ? "true" : "false" ) + "'";
      xmlBuild += " />\n";
      
      // Every enum value has its own name here, so only an out-of-range value reaches the CELL
      // default.
      xmlBuild += "<CurrentWorld CurrentWorld='";
      switch ( sessionData.currentWorld )
      {
      case L1_SessionDataType.GameWorldsEnum.CELL: xmlBuild += "CELL"; break;
      case L1_SessionDataType.GameWorldsEnum.DUNGEON: xmlBuild += "DUNGEON"; break;
      case L1_SessionDataType.GameWorldsEnum.MACHINE: xmlBuild += "MACHINE"; break;
      case L1_SessionDataType.GameWorldsEnum.LAVA: xmlBuild += "LAVA"; break;
      case L1_SessionDataType.GameWorldsEnum.RUINS: xmlBuild += "RUINS"; break;
      
      case L1_SessionDataType.GameWorldsEnum.DESERT: xmlBuild += "DESERT"; break;
      case L1_SessionDataType.GameWorldsEnum.ATLANTIS: xmlBuild += "ATLANTIS"; break;
      case L1_SessionDataType.GameWorldsEnum.SWAMP: xmlBuild += "SWAMP"; break;
      case L1_SessionDataType.GameWorldsEnum.TECH: xmlBuild += "TECH"; break;
      case L1_SessionDataType.GameWorldsEnum.SKEET: xmlBuild += "SKEET"; break;
      case L1_SessionDataType.GameWorldsEnum.ARENA: xmlBuild += "ARENA"; break;

      default: xmlBuild += "CELL"; break;
      }
      xmlBuild += "' />\n";
      
      xmlBuild += "<Checkpoint Checkpoint='" + sessionData.whichCheckpointReached.ToString() + "' />\n";
      
      int j, k;
      
      // When repeat is false, no Repeat element is written, and the importer then leaves repeat
      // false.
      if ( sessionData.repeat == true )
      {
         int repeatCount = 0;
         for ( j = 0; j < 12; j++ )
         {
            if ( sessionData.repeatTimesee[j] > 0 ) repeatCount++;
         }

         // numtimesees counts the nonzero slots. With slots 2 and 7 set, the output is
         // numtimesees='2' r1='3' r2='8': each r value is a 1-based slot index, and the original
         // values are not kept.
         xmlBuild += "<Repeat timeser='" + sessionData.repeatTimeser.ToString() + "' numtimesees='" + repeatCount.ToString() + "'";
         
         int kount = 1;
         for ( j = 0; j < 12; j++ )
         {
            if ( sessionData.repeatTimesee[j] > 0 )
            {
               // The post-increment numbers the attributes r1, r2 … consecutively, in slot order.
               xmlBuild += " r" + kount++.ToString() + "='" + (j+1).ToString() + "'";
            }
         }
         
         xmlBuild += " />\n";
      }
      
		for( j = 0; j < 12; j++ )
      {
         int wait = j+1;
			// Timeser 1 and 10 get no element, and the importer skips the same two numbers, so
			// their stats and fact pairs stay as they were on load.
			if( wait==1 || wait==10 ) continue;   // just ignore these?
         
         // The element name carries the 1-based timeser number, for example Timeser_5 for slot 4,
         // and each such element holds twelve Timesee_N children.
         xmlBuild += "<Timeser_" + wait.ToString() + " min='" + sessionData.timeserStats[j].numMinutesOnTimeser.ToString() + "' att='" + sessionData.timeserStats[j].attempts.ToString() + "' chall='" + sessionData.timeserStats[j].challenges.ToString() + "' fin='";
         if ( sessionData.timeserStats[j].finished == true ) xmlBuild += "true"; else xmlBuild += "false";
         xmlBuild += "' skip='";
         if ( sessionData.timeserStats[j].skip == true ) xmlBuild += "true"; else xmlBuild += "false";
         xmlBuild += "'>\n";
			
			for( k = 0; k < 12; k++ )
         {
            int wait2 = k+1;
            
            // factPairs is indexed [timeser-1, timesee-1]; the importer finds each child by its
            // name, not by its position.
            xmlBuild += "<Timesee_" + wait2.ToString() + " att='" + sessionData.factPairs[j,k].attempts.ToString() + "' succ='" + sessionData.factPairs[j,k].successes.ToString() + "' fin='";
				if ( sessionData.factPairs[j,k].completed == true ) xmlBuild += "true"; else xmlBuild += "false";
            xmlBuild += "' pre='";   // PRETEST - placed at the end as it will likely never be used in the game lol
            if ( sessionData.factPairs[j,k].passedPretest == true ) xmlBuild += "true"; else xmlBuild += "false";
            xmlBuild += "' />\n";
			}

         xmlBuild += "</Timeser_" + wait.ToString() + ">\n";
      }
      
      // The root element is closed last, so the output is one well-formed document.
      xmlBuild += "</GameSession>\n";
      
      return xmlBuild;
   }
   
   
   
   
   
   /// <summary>
   /// Looks up the first element with this tag anywhere in the document. When there is none it
   /// returns false and leaves atts as it was, so callers must check the result before reading
   /// atts.
   /// </summary>
   protected static bool GetAttributeCollection( XmlDocument doc, ref XmlAttributeCollection atts, string name )
   {
      if ( doc.GetElementsByTagName( name ).Count == 0 )
      {
         return false;
      }
      
      // there may not be any good way to check if attribute collection is empty
      
      atts = doc.GetElementsByTagName( name )[0].Attributes;
      
      return true;
   }
   
   /// <summary>
   /// Only the exact text "true" gives true; a missing attribute, "True" or "1" all give false.
   /// </summary>
   protected static bool GetAttributeValue_Bool( XmlAttributeCollection atts, string name )
   {
      XmlNode node = atts.GetNamedItem( name );
      
      if ( node == null )
      {
         return false;
      }
      
      if ( node.Value == "true" )
      {
         return true;
      }
      
      return false;
   }
   
   /// <summary>
   /// A missing attribute gives 0, while a present but non-numeric value throws FormatException to
   /// the caller's catch.
   /// </summary>
   protected static int GetAttributeValue_Int( XmlAttributeCollection atts, string name )
   {
      XmlNode node = atts.GetNamedItem( name );
      
      if ( node == null )
      {
         return 0;
      }
      
      return System.Convert.ToInt32( node.Value );
   }
   
   /// <summary>
   /// Missing gives 0.0f; the value is parsed as a double with the current culture and then
   /// narrowed to float.
   /// </summary>
   protected static float GetAttributeValue_Float( XmlAttributeCollection atts, string name )
   {
      XmlNode node = atts.GetNamedItem( name );
      
      if ( node == null )
      {
         return 0.0f;
      }
      
      return (float) System.Convert.ToDouble( node.Value );
   }
   
   /// <summary>
   /// Returns an empty string, never null, when the attribute is missing.
   /// </summary>
   protected static string GetAttributeValue_String( XmlAttributeCollection atts, string name )
   {
      XmlNode node = atts.GetNamedItem( name );
      
      if ( node == null )
      {
         return "";
      }
      
      return node.Value;
   }
   
   /// <summary>
   /// Works in three stages: parse the text (failure logs the line and position and returns false
   /// with nothing written), read the main sections, then read Repeat in its own try. An exception
   /// in the main stage is logged and the rest of that stage is skipped, but the Repeat stage still
   /// runs and the method still returns true.
   /// </summary>
   protected static bool _ImportXML( string xml, ref L1_SessionDataType sessionData )
   {
      XmlDocument doc = new XmlDocument();
      
      XmlAttributeCollection atts = null;
      
		bool loadedOK = true;
		int lineNumber = -1;
		int linePosition = -1;
		
		try
		{
			// LoadXml replaces any content in the new document; the XmlException carries the
			// position that is logged below.
			doc.LoadXml( xml );
		}
		catch( XmlException e )
		{
			loadedOK = false;
			
			lineNumber = e.LineNumber;
			linePosition = e.LinePosition;
		}
		
		if( loadedOK == false )
		{
         LM_ErrorManager.Error( "L1_GameSession", @"malformed xml for [" + xml + "]" );
	      LM_ErrorManager.Error( "L1_GameSession", "LineNumber: " + lineNumber.ToString() );
	      LM_ErrorManager.Error( "L1_GameSession", "LinePosition: " + linePosition.ToString() );
			return false;
		}
	
      try
      {
         // Each section below is written only when its element exists, so a document without, say,
         // WorldLocks keeps the caller's lock flags.
         if ( GetAttributeCollection( doc, ref atts, "Options" ) )
         {
            // resIdx alone is guarded against a missing attribute; the other options fall back to
            // false or 0 when their attribute is absent.
            if ( atts.GetNamedItem( "residx" ) != null )
            {
               sessionData.options.resIdx = GetAttributeValue_Int( atts, "residx" );
            }
            sessionData.options.windowed = GetAttributeValue_Bool( atts, "windowed" );
            sessionData.options.easyCamera = GetAttributeValue_Bool( atts, "easycamera" );
            sessionData.options.volume = GetAttributeValue_Float( atts, "volume" );
            sessionData.options.brightness = GetAttributeValue_Float( atts, "brightness" );
         }
         
         if ( GetAttributeCollection( doc, ref atts, "TimeserOrder" ) )
         {
            int j;
            for ( j = 0; j < 10; j++ )
            {
               string key = "t" + (j+1).ToString();
               sessionData.timeserOrder[j] = GetAttributeValue_Int( atts, key );
            }
         }
         
         if ( GetAttributeCollection( doc, ref atts, "BaseAnswerTime" ) )
         {
            sessionData.baseAnswerTime = GetAttributeValue_Float( atts, "BaseAnswerTime" );
         }
         
         if ( GetAttributeCollection( doc, ref atts, "WorldLocks" ) )
         {
            sessionData.lockedDungeon = GetAttributeValue_Bool( atts, "Dungeon" );
            sessionData.lockedMachine = GetAttributeValue_Bool( atts, "Machine" );
            sessionData.lockedLava = GetAttributeValue_Bool( atts, "Lava" );
            sessionData.lockedRuins = GetAttributeValue_Bool( atts, "Ruins" );
            
            sessionData.lockedDesert = GetAttributeValue_Bool( atts, "Desert" );
            sessionData.lockedAtlantis = GetAttributeValue_Bool( atts, "Atlantis" );
            sessionData.lockedSwamp = GetAttributeValue_Bool( atts, "Swamp" );
            sessionData.lockedTech = GetAttributeValue_Bool( atts, "Tech" );
            sessionData.lockedSkeet = GetAttributeValue_Bool( atts, "Skeet" );
            sessionData.lockedArena = GetAttributeValue_Bool( atts, "Arena" );
         }
         
         // Names are compared case-sensitively; any unrecognised name, including an empty one,
         // selects CELL.
         if ( GetAttributeCollection( doc, ref atts, "CurrentWorld" ) )
         {
            string val = GetAttributeValue_String( atts, "CurrentWorld" );
            
            if ( val != null )
            {
            if ( val == "CELL" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.CELL; }
            else if ( val == "DUNGEON" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.DUNGEON; }
            else if ( val == "MACHINE" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.MACHINE; }
            else if ( val == "LAVA" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.LAVA; }
            else if ( val == "RUINS" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.RUINS; }
            
            else if ( val == "DESERT" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.DESERT; }
            else if ( val == "ATLANTIS" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.ATLANTIS; }
            else if ( val == "SWAMP" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.SWAMP; }
            else if ( val == "TECH" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.TECH; }
            else if ( val == "SKEET" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.SKEET; }
            else if ( val == "ARENA" ) { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.ARENA; }
               
            else { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.CELL; }
            }
            else { sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.CELL; }
         }
         
         if ( GetAttributeCollection( doc, ref atts, "Checkpoint" ) )
         {
            sessionData.whichCheckpointReached = GetAttributeValue_Int( atts, "Checkpoint" );
         }
                  
   		int i;
         for ( i = 0; i < 12; i++ )
         {
            int wait = i+1;
   			// Matches the skip in the exporter, so slots 0 and 9 of the stats and fact pairs are
   			// never written from XML.
   			if( wait==1 || wait==10 ) continue;   // just ignore these?
   			
            XmlNodeList nodeSet = doc.GetElementsByTagName( "Timeser_" + wait.ToString() );
            int ct = nodeSet.Count;
            
            // Only the first element with this name is used; a missing block leaves that timeser
            // unchanged.
            if ( ct > 0 )
            {
               ImportTimeserFromXmlString( wait, nodeSet[0], ref sessionData );
            }
         }
      }
      catch
      {
         // Reached when a top-level attribute fails to parse; the fields already assigned stay,
         // and the loops above stop at that point.
         LM_ErrorManager.Error( "L1_GameSession", "invalid xml for [" + xml + "]" );
      }
      
      // the repeat state is always reset and only set if the node is present
      
      sessionData.repeat = false;
      // repeat was reset just above, so a missing Repeat element, or an exception before the
      // assignment below, leaves repeat false.
      try
      {
         if ( GetAttributeCollection( doc, ref atts, "Repeat" ) )
         {
            sessionData.repeat = true;
            sessionData.repeatTimeser = GetAttributeValue_Int( atts, "timeser" );
            
            // numtimesees sets how many rN attributes are read; a missing count gives 0, which
            // leaves every slot cleared.
            int kount = GetAttributeValue_Int( atts, "numtimesees" );
            
            // MAKE SURE SESSION NEXT DATA GETS CLEARED OUT!
            
            int j;
            // Clears all twelve slots first, so only the listed timesees end up marked.
            for ( j = 0; j < 12; j++ )
            {
               sessionData.repeatTimesee[j] = 0;
            }
            
            int i;
            for ( i = 0; i < kount; i++ )
            {
               int num = GetAttributeValue_Int( atts, "r" + (i+1).ToString() );
               // r values are 1-based, so r1='3' sets slot 2 to 1. A value outside 1–12 throws,
               // and the empty catch below ends the loop with repeat still true.
               sessionData.repeatTimesee[num-1] = 1;
            }
         }
      }
      catch
      {
      }
      return true;
   }
   
   /// <summary>
   /// timeser is the 1-based number taken from the element name, so the stats slot is timeser-1.
   /// Errors are caught and logged here, so they never reach the caller's catch.
   /// </summary>
   protected static void ImportTimeserFromXmlString( int timeser, XmlNode node, ref L1_SessionDataType sessionData )
   {
      try
      {
         XmlAttributeCollection atts = node.Attributes;
         
         sessionData.timeserStats[timeser-1].numMinutesOnTimeser = GetAttributeValue_Int( atts, "min" );
         sessionData.timeserStats[timeser-1].attempts = GetAttributeValue_Int( atts, "att" );
         sessionData.timeserStats[timeser-1].challenges = GetAttributeValue_Int( atts, "chall" );
         sessionData.timeserStats[timeser-1].finished = GetAttributeValue_Bool( atts, "fin" );
         sessionData.timeserStats[timeser-1].skip = GetAttributeValue_Bool( atts, "skip" );
         
         // Only direct children are searched; for each Timesee_1 … Timesee_12 the first child with
         // a matching name wins, and a missing child leaves that fact pair unchanged.
         XmlNodeList nodeSet = node.ChildNodes;
         
         int i;
         for ( i = 0; i < 12; i++ )
         {
            int wait = i+1;
            string name = "Timesee_" + wait.ToString();
            
            int j;
            for ( j = 0; j < nodeSet.Count; j++ )
            {
               if ( nodeSet[j].Name == name )
               {
                  ImportTimeseeFromXmlString( timeser, wait, nodeSet[j], ref sessionData );
                  break;
               }
            }
            
         }
      }
      catch
      {
         LM_ErrorManager.Error( "L1_GameSession", "invalid xml timeser for [" + timeser.ToString() + "]" );
      }
   }
   
   /// <summary>
   /// Writes the four fields of factPairs[timeser-1, timesee-1]; a bad number stops at that field,
   /// so the earlier fields in the pair stay written.
   /// </summary>
   protected static void ImportTimeseeFromXmlString( int timeser, int timesee, XmlNode node, ref L1_SessionDataType sessionData )
   {
      try
      {
         XmlAttributeCollection atts = node.Attributes;
         
         sessionData.factPairs[timeser-1,timesee-1].attempts = GetAttributeValue_Int( atts, "att" );
         sessionData.factPairs[timeser-1,timesee-1].successes = GetAttributeValue_Int( atts, "succ" );
         sessionData.factPairs[timeser-1,timesee-1].completed = GetAttributeValue_Bool( atts, "fin" );
         sessionData.factPairs[timeser-1,timesee-1].passedPretest = GetAttributeValue_Bool( atts, "pre" );
      }
      catch
      {
         LM_ErrorManager.Error( "L1_GameSession", "invalid xml timesee for [" + timeser.ToString() + ", " + timesee.ToString() + "]" );
      }
   }
}
