/*
 * Reads the level and tutorial XML assets and turns each level element into a LevelData held in
 * static lists shared across scenes and read by LevelButton. Parsing runs only while levels is
 * still null, so later Starts reuse the first lists. After parsing, Start asks the spawner, if
 * set, to spawn. Missing attributes become empty strings, zeros, default colors or null targets,
 * while a non-numeric score target throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

//Parses XML files of level data into LevelData objects
public class LevelDataParser : MonoBehaviour {

	public TextAsset levelsXML;

	public TextAsset tutorialsXML;

	public BalloonSpawner spawner;

	public static List<LevelData> levels;

	public static List<LevelData> tutorials;

	// Use this for initialization
	void Start () 
	{
		XmlDocument levelsDoc = new XmlDocument();
		// A null resolver stops the loader from fetching external resources the XML refers to.
		levelsDoc.XmlResolver = null;
		levelsDoc.LoadXml(levelsXML.ToString());

		XmlDocument tutorialsDoc = new XmlDocument();
		tutorialsDoc.XmlResolver = null;
		tutorialsDoc.LoadXml(tutorialsXML.ToString());
		

		XmlNodeList levelNodes = levelsDoc.GetElementsByTagName("level");
		XmlNodeList tutorialNodes = tutorialsDoc.GetElementsByTagName("level");
		
		// Guarded by levels alone, so tutorials are parsed only together with levels.
		if(levels == null)
		{
			ParseLevels(levelNodes);
			ParseTutorials(tutorialNodes);
		}
		
		if(spawner != null)
		{
			spawner.Spawn();
		}
	}
	
	private void ParseLevels(XmlNodeList levelNodes)
	{
		levels = new List<LevelData>();
		
		for (int i = 0; i < levelNodes.Count; i++)
		{
			XmlNode levelXML = levelNodes[i];
			LevelData level = new LevelData();
			level.number = i;
			level.numberString = i.ToString();
			// Zero-pads to four digits: level 7 gives padding 3 and "0007"; five-digit numbers
			// give negative padding and stay unpadded.
			int padding = 4-level.numberString.Length;
			level.numberString = string.Empty;
			for (int p = 0; p < padding; p++)
			{
				level.numberString += "0";
			}
			level.numberString += level.number.ToString();
			level.moves = GetXMLAttributeValueAsInt(levelXML, "moves");
			level.time = GetXMLAttributeValueAsInt(levelXML, "time");
			// Only the exact text false unlocks; a missing attribute gives an empty string and the
			// level stays locked.
			level.locked = GetXMLAttributeValue(levelXML, "locked") == "false" ? false : true;

			level.targets = ParseTargets(levelXML);
			
			level.colors = ParseColors(levelXML);
			level.background = GetXMLAttributeValue(levelXML, "background");
			BalloonColors.levelHues = level.colors;
			level.rows = ParseRows(levelXML);

			level.objectiveText = GetXMLElementInnerText(levelXML ,"objectiveText");
			level.objectiveIcon = GetXMLElementInnerText(levelXML , "objectiveIcon");
			level.movesText = GetXMLElementInnerText(levelXML , "movesText");

			levels.Add(level);
		}
		
		// Sets a default current level only if none was chosen yet.
		if(StateManager.currentLevel == null)
		{
			StateManager.currentLevel = levels[0];
		}
	}

	private string GetXMLElementInnerText(XmlNode levelXML, string elementName)
	{
		if(levelXML == null)
		{
			return null;
		}

		XmlNode node = levelXML.SelectSingleNode(elementName);

		if(node != null)
		{
			return node.InnerText;
		}

		return null;
	}
	
	private void ParseTutorials(XmlNodeList tutorialNodes)
	{
		tutorials = new List<LevelData>();
		
		for (int i = 0; i < tutorialNodes.Count; i++)
		{
			XmlNode levelXML = tutorialNodes[i];
			LevelData level = new LevelData();
			level.number = i;

			level.winCondition = GetXMLAttributeValue(levelXML, "winCondition");

			level.winConditionDesc = GetXMLAttributeValue(levelXML, "winConditionDesc");

			level.winConditionDesc2 = GetXMLAttributeValue(levelXML, "winConditionDesc2");

			level.targets = ParseTargets(levelXML);
			
			level.colors = ParseColors(levelXML);

			level.rows = ParseRows(levelXML);
			
			tutorials.Add(level);
		}
	}
	
	//parse the row data into a string array and return
	private string[] ParseRows(XmlNode levelXML)
	{
		// Rows are stored bottom first: XML rows A, B, C become C, B, A at indexes 0, 1, 2.
		XmlNodeList rowNodes = levelXML.SelectNodes("row");
		string[] rows = new string[rowNodes.Count];
		
		//Need to invert the rows, so that they start at the bottom and go up
		int arrayPos = rows.Length-1;
		
		for (int j = 0; j < rowNodes.Count; j++)
		{
			XmlNode rowXML = rowNodes[j];
			rows[arrayPos-j] = rowXML.InnerText;
		}
		
		return rows;
	}
	
	private int[] ParseTargets(XmlNode node)
	{
		string scoreTargetsString = GetXMLAttributeValue(node,"scoreTargets");
		
		// No scoreTargets attribute gives null rather than an empty array; otherwise "100,200"
		// gives 100 and 200, and int.Parse throws on a non-numeric part.
		if(string.IsNullOrEmpty(scoreTargetsString))
		{
			return null;
		}
		else
		{
			string[] scoreTargetStrings = scoreTargetsString.Split(',');
			int[] scoreTargets = new int[scoreTargetStrings.Length];
			
			for (int j = 0; j < scoreTargetStrings.Length; j++)
			{
				string targetString = scoreTargetStrings[j];
				int target =  int.Parse(targetString);
				scoreTargets[j] = target;
			}
			
			return scoreTargets;
		}
	}
	
	private BalloonColor[] ParseColors(XmlNode node)
	{
		string colorString = GetXMLAttributeValue(node, "colors");
		
		string defaultColors = "b,r,g,y,o,m";

		// A level without a colors attribute gets the six default codes.
		if(string.IsNullOrEmpty(colorString))
		{
			colorString = defaultColors;
		}
		
		return BalloonColors.ParseColors(colorString);
	}

	private int GetXMLAttributeValueAsInt(XmlNode node, string attributeName)
	{
		string data = GetXMLAttributeValue(node, attributeName);
		int result = 0;

		// Missing or non-numeric values, e.g. an absent moves attribute, become 0.
		if(int.TryParse(data, out result))
		{
			return result;
		}

		return 0;
	} 
	
	private string GetXMLAttributeValue(XmlNode node, string attributeName)
	{
		
		if(node == null)
		{
			return string.Empty;
		}
		
		XmlNode value = node.Attributes.GetNamedItem(attributeName);
		
		if(value != null)
		{
			return value.InnerText;
		}
		
		return string.Empty;
	}

	void Update () 
	{
	}
}
