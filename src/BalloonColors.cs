/*
 * Defines a named color value and a static palette of balloon colors, with helpers that map
 * letters to hues, parse comma-separated letter lists and pick random entries. Letter lookup and
 * parsing index the parallel colorLetters and hues arrays, so both must keep the same order and
 * length. colors holds plain Unity primaries used by GetRandomColor, while hues holds the game's
 * tuned colors.
 */
using UnityEngine;

public class BalloonColor 
{
	public Color color;
	public string name;
	public BalloonColor()
	{
		color = new Color();
	}

	public BalloonColor(string _name,float r,float g,float b)
	{
		name = _name;
		color = new Color(r,g,b);
	}
	public BalloonColor(string _name,float r,float g,float b,float a)
	{
		name = _name;
		color = new Color(r,g,b,a);
	}
	public BalloonColor(string _name,Color _color)
	{
		name = _name;
		color = _color;
	}

	/// <summary>
	/// r, g and b read and write the stored Color's channels; alpha has no property of its own.
	/// </summary>
	public float r
	{
		get
		{
			return color.r;
		}
		set
		{
			color.r = value;
		}
	}
	public float g
	{
		get
		{
			return color.g;
		}
		set
		{
			color.g = value;
		}
	}
	public float b
	{
		get
		{
			return color.b;
		}
		set
		{
			color.b = value;
		}
	}
}
public class BalloonColors : MonoBehaviour 
{
	public static BalloonColor red = new BalloonColor("red", 1f, 0.333333343f, 0.333333343f);
	public static BalloonColor green = new BalloonColor("green", 0.6f, 0.4066667f, 0.3633333f);
	public static BalloonColor blue = new BalloonColor("blue", 0.453f, 0.29f, 0.4766667f);
	public static BalloonColor magenta = new BalloonColor("magenta", 0.0781f, 0.333333343f, 0.333333343f);
	public static BalloonColor yellow = new BalloonColor("yellow", 0.83f, 0.5066667f, 0.6666667f);
	public static BalloonColor orange = new BalloonColor("orange", 0.87f, 0.666666687f, 0.366666675f);
	public static BalloonColor white = new BalloonColor("white", 0.87f, 0.666666687f, 0.366666675f);
	
	public static BalloonColor black = new BalloonColor("black",0.454901963f,0f,0.270588249f);
	
	public static BalloonColor none = new BalloonColor("none", 0f,0f,0f);
	public static BalloonColor rainbow = new BalloonColor("rainbow",Color.white);
	
	
	public static BalloonColor clear = new BalloonColor("clear",0.0784313753f,0.0941176489f,0.0784313753f,0.392156869f);

	public static BalloonColor[] levelHues;

	public static BalloonColor[] colors = new BalloonColor[]{
		new BalloonColor("red",Color.red),
		new BalloonColor("green",Color.green),
		new BalloonColor("blue",Color.blue),
		new BalloonColor("magenta",Color.magenta),
		new BalloonColor("yellow",Color.yellow),
		new BalloonColor("cyan",Color.cyan)
	};
	
	/// <summary>
	/// Index i here matches colorLetters[i] and colorNames[i], so 'o' maps to orange.
	/// </summary>
	public static BalloonColor[] hues = new BalloonColor[]{
		red,
		green,
		blue,
		magenta,
		yellow,
		orange
	};

	public static string[] colorNames = new string[]{
		"red",
		"green",
		"blue",
		"magenta",
		"yellow",
		"orange"
	};

	public enum SpecialCharCodes : byte
	{
		FIRST 		= 1,
		RED_MOON 	= 2,
		GREEN_MOON 	= 3,
		BLUE_MOON 	= 4,
		MAGENTA_MOON = 5,
		YELLOW_MOON	= 6,
		ORANGE_MOON = 7,
		STAR_START	= 8,
		RED_STAR 	= 9,
		GREEN_STAR 	= 10,
		BLUE_STAR 	= 11,
		MAGENTA_STAR = 12,
		YELLOW_STAR	= 13,
		ORANGE_STAR = 14,
		LAST		= 15,
	}

	public static string[] colorLetters = new string[]{
		"r",
		"g",
		"b",
		"m",
		"y",
		"o"
	};

	// Use this for initialization
	void Start () 
	{
		// Builds one C# Color declaration line per hue from its stored channels, then prints the
		// hue count and the text.
		string val = string.Empty;
		int i;
		for(i = 0;i < hues.Length;i++)
		{
			BalloonColor hue = hues[i];
			val += string.Format("Color {0} = new Color({1}f,{2}f,{3}f);",colorNames[i],hue.r,hue.g,hue.b) + "\n";
		}
		
		print(i);
		print(val);
	}

	/// <summary>
	/// Unknown letters, including uppercase ones, give none rather than failing.
	/// </summary>
	public static BalloonColor GetColorByChar(char ch)
	{
		string str = ch.ToString();
		for(int i = 0;i < colorLetters.Length;i++)
		{
			if(str == colorLetters[i])
			{
				return hues[i];
			}
		}
		return none;
	}

	/// <summary>
	/// Letters must match exactly, so a space after a comma fails the match. Any unknown letter
	/// returns the whole hues array instead of a partial result: 'r,b' gives red and blue, while
	/// 'r,x' gives all six hues.
	/// </summary>
	public static BalloonColor[] ParseColors(string colorString)
	{
		string[] splitString = colorString.Split(',');
		System.Collections.Generic.List<string> colorLettersList = new System.Collections.Generic.List<string>(colorLetters);
		BalloonColor[] parsedColors = new BalloonColor[splitString.Length];
		for(int i = 0;i < parsedColors.Length;i++)
		{
			string colorLetter = splitString[i];
			int index = colorLettersList.IndexOf(colorLetter);
			if(index == -1)
			{
				Debug.LogWarning("invalid color string, defaulting to all colors");
				return hues;
			}
			parsedColors[i] = hues[index];
		}

		return parsedColors;
	}

	/// <summary>
	/// Picks from colors, the Unity primaries including cyan, not from hues. The int overload of
	/// Random.Range excludes its upper bound, so any of the six entries can come back.
	/// </summary>
	public static BalloonColor GetRandomColor()
	{
		int index = Random.Range(0, colors.Length);
		BalloonColor col = colors[index];
		return col;
	}
	public static BalloonColor GetRandomHue()
	{
		int index = Random.Range(0, hues.Length);
		BalloonColor col = hues[index];
		return col;
	}
}
