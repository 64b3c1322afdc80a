using UnityEngine;
using System.Collections.Generic;

public class NarratorTextBank : MonoBehaviour {
    /// <summary>
    /// Weird naming, I know, but this is to prevent two very near-identical filenames,
    /// but keep this name-convention so I know this is a dialogue-mapping file.
    /// </summary>
    private const string narratorLinesFilepath = "DialogueMap";
    /// <summary>
    /// Keys keep their square brackets, so lookups must pass the header as written, such as
    /// "[LittleGirl0]".
    /// </summary>
    private Dictionary<string, string> narratorLines;

    public string GetNarratorLine(string dialogueID) {
        // An unknown id throws KeyNotFoundException.
        return narratorLines[dialogueID];
    }

    void Awake() {
        narratorLines = new Dictionary<string, string>();
        LoadNarratorLines(narratorLinesFilepath);
    }

    /// <summary>
    /// Example of the .txt config layout:
    /// 
    /// [LittleGirl0]
    /// my favorite quote is 'to be, or not to be'
    /// doo doo doo doo doo do
    /// 
    /// key              value
    /// LittleGirl0  ->  "my favorite quote is 'to be, or not to be' \n
    ///                   doo doo doo doo doo do \n"
    /// 
    /// NOTE:, that a newline is added to the end of each value of the dictionary pair.
    ///        For my use case, this is desirable, and should be worked around if you don't want them there.
    /// </summary>
    /// <param name="filePath"></param>
    private void LoadNarratorLines(string filePath) {
        
        TextAsset textAsset = Resources.Load<TextAsset>(narratorLinesFilepath);

        string[] fullTextFile = textAsset.ToString().Split('\n');
        string currentKey = string.Empty, currentValue = string.Empty;

        foreach (string lineStr in fullTextFile) {
            // A blank line stores the entry gathered so far. The file must end with a blank line,
            // or its last entry is dropped. A repeated key, or a second blank line in a row,
            // throws from Dictionary.Add.
            if (string.IsNullOrEmpty(lineStr)) {
                // reset any structures
                narratorLines.Add(currentKey, currentValue);
                currentKey = currentValue = string.Empty;
                continue;
            }

            if (IsStringDialogueHeader(lineStr)) {
                // set new key name, to work with
                currentKey = lineStr;
                continue;
            }

            // add line to current dialogue text
            currentValue += lineStr + "\n";
        }
    }

    /// <summary>
    /// Tests the first and last character of a string to see if the string is
    /// a potential dialogue header (the character '[' precedes it).
    /// </summary>
    /// <param name="stringValue"></param>
    /// <returns></returns>
    private bool IsStringDialogueHeader(string stringValue) {
        // Only non-empty lines reach here, so both indices are valid. A one-character line such as
        // "[" is not a header.
        int indexOfFirstChar = 0;
        int indexOfLastChar = stringValue.Length - 1;

        if (stringValue[indexOfFirstChar] == '[' && stringValue[indexOfLastChar] == ']')
            return true;

        return false;
    }
}
