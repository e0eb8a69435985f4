/*
 * Loads the strings CSV resource into a table from text key to language name to text, and answers
 * lookups for the current language. GetString runs Init on first use. A missing language falls
 * back to the English column, and a missing key returns a placeholder.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager
{
    const string KEY = "Keys";

    public static bool is_ready = false;
    static TextAsset strings;
    public static Dictionary<string, Dictionary<string, string>> languages;
    
    public static void Init()
    {       
        strings = Resources.Load("strings") as TextAsset; 
        // If the resource cannot be loaded, the table stays empty and every lookup takes the
        // missing-key path.
        List<Dictionary<string, object>> languages_text = strings==null?new List<Dictionary<string, object>>():CSVReader.Read(strings);

        languages = new Dictionary<string, Dictionary<string, string>>();
        for (int i = 0; i < languages_text.Count; i++)
        {
            string textKey = languages_text[i][KEY].ToString().Trim();
            // Rows with a blank key or a bracketed key such as "[Menu]" are skipped.
            if(textKey.Length == 0 || (textKey[0] == '[' && textKey[textKey.Length-1] == ']'))
                continue;
            Dictionary<string, string> lang_content = new Dictionary<string, string>();
            foreach(KeyValuePair<string, object> str in languages_text[i])
                if(!str.Key.Equals(KEY))
                        lang_content.Add(str.Key.Trim(), str.Value.ToString().Trim());
            // A key that appears in two rows makes Dictionary.Add throw, which ends Init before
            // is_ready is set.
            languages.Add(textKey, lang_content);
        }
        is_ready = true;
    }
  
	public static string GetString(string key)
    {
        if (!is_ready)
            Init();

        if (languages.ContainsKey(key))
        {
            if (languages[key].ContainsKey(Languages.GetLanguageName()))
                return languages[key][Languages.GetLanguageName()];
            else
            {
                Debug.Log("WARNING: Does not exist '" + Languages.GetLanguageName() + "' string for key '" + key + "'.");
                return languages[key]["English"];
            }
        }
        else
        {
            Debug.Log("WARNING: Does not exist key '" + key + "'.");
            return "####";
        }
    }
}
