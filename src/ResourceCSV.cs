/*
 * Saves the game's data assets and parses comma-separated text into a string table. import only
 * calls Save on six data-file types. readCSV loads a whole file, splits it into lines and fields,
 * and returns a grid indexed [column, row].
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResourceCSV : MonoBehaviour {

    private const string gameDataPath = "Assets/GameData/";

    public void import()
    {
        EnemyInfoDataFile.Save();
        ResourceDataFile.Save();
        ShipUpgradeDataFile.Save();
        WeaponDataFile.Save();
        ObjectiveDataFile.Save();
        LevelDataFile.Save();
    }

    /// <summary>
    /// Returns null for an empty file. Carriage returns are stripped so CRLF files split like LF
    /// ones, and blank lines add no row.
    /// </summary>
    private string[,] readCSV(string fileName){

        StreamReader sr = new StreamReader (fileName);
        string fileContents = sr.ReadToEnd ();
        sr.Close ();
        
        if (fileContents == string.Empty){
            return null;
        }
        

        fileContents = fileContents.Replace("\r", string.Empty);
        
        List<List<string>> arrays = new List<List<string>>();
        while (fileContents.Length > 0){
            //split into seperate lines
            int delimiter = fileContents.IndexOf ("\n");
            string lineTxt = string.Empty;

            if (delimiter != -1){
                lineTxt = fileContents.Substring (0, delimiter);
                fileContents = fileContents.Substring (delimiter + 1);
            }else{
                lineTxt = fileContents;
                fileContents = string.Empty;
            }
            
            List<string> text_arrays = new List<string> ();
            while (lineTxt.Length > 0){
                int start_quote = lineTxt.IndexOf ('"');
                if (start_quote == -1){
                    start_quote = int.MaxValue;
                }
                
                int comma = lineTxt.IndexOf (',');
                if (comma == -1){
                    text_arrays.Add (lineTxt);
                    break;
                }
                
                // A comma before any quote ends a plain field. A trailing comma adds no empty
                // field, because the loop stops once the rest of the line is empty.
                if (comma < start_quote){
                    text_arrays.Add (lineTxt.Substring (0, comma));
                    lineTxt = lineTxt.Substring (comma + 1);
                    continue;
                }
                
                int end_quote = start_quote + 1;
                // Finds the closing quote and steps over doubled quotes as escapes, so commas
                // inside quotes stay in the field. Example: x,"a ""b""",c yields x, a "b" and c.
                while (end_quote < lineTxt.Length){
                    if (lineTxt[end_quote] == '"'){
                        if (end_quote == lineTxt.Length - 1){
                            break;
                        }
                        if (lineTxt[end_quote+1] != '"'){
                            break;
                        }
                        end_quote++;
                    }
                    end_quote++;
                }
                
                comma = lineTxt.IndexOf (',', end_quote);
                
                string text_array = lineTxt;
                if (comma != -1){
                    text_array = lineTxt.Substring (0, comma);
                    lineTxt = lineTxt.Substring (comma + 1);
                }
                

                text_array = text_array.Substring (1, text_array.Length - 2).Replace ("\"\"", "\"");
                
                text_arrays.Add (text_array);
                
                if (comma == -1)
                {
                    break;
                }

            }
            
            if (text_arrays.Count > 0){
                arrays.Add (text_arrays);
            }
        }

        // The width comes from the first row: shorter rows leave null cells and a longer row
        // throws IndexOutOfRangeException.
        string[,] fileData = new string[arrays[0].Count, arrays.Count];
        for (int y = 0; y < arrays.Count; y++){

            for (int x = 0; x < arrays[y].Count; x++)
            {
                fileData[x, y] = arrays[y][x];
            }
        }
        return fileData;
    }
}
