/*
 * On click, loads ResourceToLoad as a scene name or opens it as a URL, depending on
 * ResourceTypeToLoad. Any other enum value does nothing.
 */
using UnityEngine;

public class OnClickLoadSomething : MonoBehaviour
{
    public enum ResourceTypeOption : byte { Scene, Web }
    
    public ResourceTypeOption ResourceTypeToLoad;
    public string ResourceToLoad;

    public void OnClick()
    {
        switch (this.ResourceTypeToLoad)
        {
            case ResourceTypeOption.Scene:
                Application.LoadLevel(ResourceToLoad);
                break;
            case ResourceTypeOption.Web:
                Application.OpenURL(this.ResourceToLoad);
                break;
        }
    }
}
