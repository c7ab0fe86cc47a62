using UnityEngine;
using System.Collections;

/// <summary>
/// Name input.
/// </summary>
public class NameInput : MonoBehaviour {

	private static NameInput										instance;
	
	public static NameInput											Instance					{ get { return instance; } }

	public void Awake() {
		if ( !instance ) {									instance					= this;					}
	}
	
	public void Start() {
		GUINameInput.Instance.Init();
        StartCoroutine( waitForFrame( 2 ) );
	}

    private IEnumerator waitForFrame( int num ) {
        for ( int i = 0; i < num; i++ ) {
            yield return null;
        }

        GUINameInput.Instance.FadeIn();
    }

    /// <summary>
    /// Evaluates user input.
    /// </summary>
    /// <returns><c>true</c>, if name input was validated, <c>false</c> otherwise.</returns>
    /// <param name="inputValue">Input value.</param>
    public bool ValidateNameInput( string inputValue ) {
        var trimmedValue												= inputValue.Trim();

        // check for strictly empty, let blacklist handle the rest
        if ( trimmedValue.Length <= 0 ) {
            return false;
        }

        if ( !NameInputBlacklist.CheckRegex( inputValue ) ) {
            return false;
        }

        if ( !NameInputBlacklist.CheckBlockedWords( inputValue ) ) {
            return false;
        }

        return true;
    }

    public void ToTitleScene() {
        GUINameInput.Instance.FadeOut( () => {
            SceneManager.Instance.LoadScene( "TitleScene" );
        } );
    }

}
