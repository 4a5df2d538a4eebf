// Stand-in for Amplify Color's AmplifyColorEffect (global namespace): the camera effect's LUT as plain state, no rendering.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public Texture LutTexture;
}
