/*
 * At Start, shows, hides or destroys its game object depending on whether the configured ending is
 * unlocked, checked once through the progression service.
 */
using UnityEngine;
using Atto;
public class AlterWithEnding : MonoBehaviour {
    [SerializeField] ProgressAlterationType alterationType;
    [SerializeField] EndingTypes endingType;

    void Start() {
        // A disabled component skips all alteration, and an alteration type with no case here
        // leaves the object unchanged.
        if (enabled) {
            var progressService = Core.Get<IProgressionService>();
            var endingUnlocked = progressService.IsEndingUnlocked(endingType);

            switch(alterationType) {
                case ProgressAlterationType.DisplayIfTrue:
                gameObject.SetActive(endingUnlocked);
                return;

                case ProgressAlterationType.HideIfTrue:
                gameObject.SetActive(!endingUnlocked);
                return;

                case ProgressAlterationType.DestroyIfTrue:
                if (endingUnlocked)
                    Destroy(gameObject);
                return;

            }
        }
    }
}
