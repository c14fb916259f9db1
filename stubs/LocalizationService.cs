// Stands in for the outside localisation package that the game calls: the texts come from
// Resources/Localization.tsv in the program's folder (columns key, then one per language).
using System;
using System.Collections.Generic;
using System.IO;

public class LocalizationService
{
    static LocalizationService instance;
    readonly string[] languages;
    readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

    LocalizationService()
    {
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.tsv"));
        languages = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] row = lines[i].Split('\t');
            texts[row[0]] = row;
        }
    }

    public static LocalizationService Instance { get { return instance ?? (instance = new LocalizationService()); } }

    /// <summary>The language's name, such as Italian; one the file lacks reads English.</summary>
    public string Localization { get; set; } = "English";

    /// <summary>A key the file lacks reads as the key itself.</summary>
    public string GetTextByKey(string key)
    {
        int column = Array.IndexOf(languages, Localization);
        if (!texts.TryGetValue(key, out string[] row)) return key;
        return column > 0 && column < row.Length ? row[column] : row[Array.IndexOf(languages, "English")];
    }
}
