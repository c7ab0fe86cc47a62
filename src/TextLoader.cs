/*
 * Builds a lazily filled key-to-text table from the Text/Text resource, where entries are
 * separated by "$" and each key is split from its text by a tab; GetText fills the table on first
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class TextLoader 
{
  private static Dictionary<string, string> loadedText = null;

  /// <summary>
  /// Loads all text for this locale from an exported project resource file
  /// </summary>
  public static void LoadText()
  {
    // Load files
    TextAsset resource = (TextAsset) Resources.Load("Text/Text");
    string[] lines = resource.text.Split("$".ToCharArray());

    loadedText = new Dictionary<string, string>();
    for (int i = 0, len = lines.Length; i < len; i++)
    {
      // Each entry needs a tab or pairs[1] throws; line breaks are trimmed from both ends of key
      // and text, and a repeated key makes Add throw.
      string[] pairs = lines[i].Split('\t');
      loadedText.Add(pairs[0].Trim(System.Environment.NewLine.ToCharArray()),
                     pairs[1].Trim(System.Environment.NewLine.ToCharArray()));
    }
  } // LoadText()

  /// <summary>
  /// Gets the text 
  /// </summary>
  /// <returns>The text.</returns>
  /// <param name="key">Key.</param>
  public static string GetText(string key)
  {
    if (loadedText == null)
      LoadText();

    return loadedText[key];
  }
} // TextLoader
