using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using GameWorld.Characters;
using System;

// Simple CSV data reader and grid visualizer. This will not open in play mode.
public class CSVReader : MonoBehaviour
{
    // Chose a CSV file to display in the inspector
    [SerializeField]
    public TextAsset csvFile;

    public void Start()
    {
        // If you wish to use this script to load your own CSV data into unity,
        // you will need to expand its functionality greatly.
        // Relevant Unity scripting: http://docs.unity3d.com/ScriptReference/TextAsset.html
    }

    // For debugging, you can output the grid to the console
    public static void DebugOutputGrid(string[,] grid)
    {
        string textOutput = "";
        // Outputs by row, so the first for loop is y, and sec is x
        for (int y = 0; y < grid.GetUpperBound(1); y++)
            for (int x = 0; x < grid.GetUpperBound(0); x++)
            {
                textOutput += grid[x, y];
                textOutput += "|";

                if (x == grid.GetUpperBound(0) - 1)
                    textOutput += "\n";
            }

        // Outputs to unity editor
        Debug.Log(textOutput);
    }

    // Splits a CSV file into a 2D string array
    public static string[,] SplitCsvGrid(string csvText)
    {
		// I made this so that the game doesnt crash all te time. Its a hack, probably not a great one
		if(csvText == "")
			return new string[0,0];

        // Splits on '\n' only; a trailing '\r' is left out by the field pattern.
        string[] lines = csvText.Split('\n');

        int width = 0;

        // find the longest row in the csv
        for (int i = 0; i < lines.Length; i++)
        {
            string[] row = SplitCsvLine(lines[i]);
            // Width is the largest field count of any line; shorter rows leave null cells.
            width = (width < row.Length) ? row.Length : width;
        }

        
        // Creates new 2D string grid to output to
        string[,] outputGrid = new string[width + 1, lines.Length + 1];
        for (int y = 0; y < lines.Length; y++)
        {
            string[] row = SplitCsvLine(lines[y]);
            for (int x = 0; x < row.Length; x++)
            {
                outputGrid[x, y] = row[x];

                // Used to replace quote marks with nothing. Test case with 3x3 grid
                outputGrid[x, y] = outputGrid[x, y].Replace(@"""", "");
            }
        }
        return outputGrid;
    }

    // Splits a CSV row 
    public static string[] SplitCsvLine(string line)
    {
        // Each match is an empty field, a quoted field or a plain field. ExplicitCapture leaves
        // only the named group, so group 1 is the field text.
        return (from Match m in Regex.Matches(line,
            @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
            RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }
}
