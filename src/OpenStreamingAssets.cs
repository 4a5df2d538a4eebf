/*
 * Wires this object's Button to pass the StreamingAssets folder under the data path to
 * Application.OpenURL. The Odin Button attribute also lets the inspector run it.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class OpenStreamingAssets : MonoBehaviour
{
    string  streamingAssetsPath => Application.dataPath+"/StreamingAssets";

    
    void Start()
    {
        GetComponent<Button>().onClick.AddListener( () =>
        {
            BrowseStreamingAssets();
        });
    }

    [Button]
    void    BrowseStreamingAssets()
    {
        Application.OpenURL( streamingAssetsPath );
    }
}
