using UnityEngine;

using System.Text.RegularExpressions;

/// <summary>
/// Name input blacklist.
/// </summary>
public class NameInputBlacklist {

    /// <summary>
    /// Checks Regex strings.
    /// </summary>
    /// <returns><c>true</c>, if regex allowed, <c>false</c> otherwise.</returns>
    /// <param name="inputValue">Input value.</param>
    public static bool CheckRegex( string inputValue ) {
        var regexFile													= (TextAsset)Resources.Load( "Text/NameInputBlacklist/Regex" );
        var regexArray													= regexFile.text.Split( new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries );

        for (int i = 0, n = regexArray.Length; i < n; i++ ) {
            if ( Regex.IsMatch( inputValue, regexArray[i] ) ) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks blocked words.
    /// </summary>
    /// <returns><c>true</c>, if blocked words was allowed, <c>false</c> otherwise.</returns>
    /// <param name="inputValue">Input value.</param>
    public static bool CheckBlockedWords( string inputValue ) {
        var blockedWordsFile											= (TextAsset)Resources.Load( "Text/NameInputBlacklist/BlockedWords" );
        var blockedWordsArray = blockedWordsFile.text.Split( new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries );

        for (int i = 0, n = blockedWordsArray.Length; i < n; i++ ) {
            if ( inputValue.Contains( blockedWordsArray[i] ) ) {
                return false;
            }
        }

        return true;
    }

}
