/*
 * Writes the application version, prefixed with "v", into this object's TextMeshPro label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TitleVersionDisplay : MonoBehaviour
{

    void Start()
    {
        GetComponent<TextMeshProUGUI>().text = "v" + Application.version;
    }

}
