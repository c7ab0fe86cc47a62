using UnityEngine;

/// <summary>
/// GUI strict UI input.
/// </summary>
public class GUIStrictUIInput : UIInput {

}
