/*
 * Sets its game object active when every restriction requirement passes, or inverts that for
 * HideIfTrue. It checks once at Start and, when checkRepeatedly is positive, again every that many
 * seconds.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

 public class AlterWithRestrictions : SerializedMonoBehaviour {
    [OdinSerialize] ITriggerRequirement[] restrictions;
    [SerializeField] ProgressAlterationType alterationType;
    public float checkRepeatedly = -1;

    void Start() {
        Alter();
        // InvokeRepeating finds Alter by its name, so renaming that method breaks the repeated
        // checks.
        if (checkRepeatedly > 0)
            InvokeRepeating("Alter", checkRepeatedly, checkRepeatedly);
    }


    public bool Alter() {
        bool finalValue = CheckRestrictions();
        var alterationIsHideIfTure = alterationType == ProgressAlterationType.HideIfTrue;

        finalValue = (finalValue && !alterationIsHideIfTure) || (!finalValue && alterationIsHideIfTure);

        gameObject.SetActive(finalValue);
        return finalValue;
    }

    private bool CheckRestrictions() {
        bool finalValue = true;

        // Stops calling requirements after the first false one; an empty array gives true.
        for (int i = 0; finalValue && i < restrictions.Length; finalValue &= restrictions[i].CheckRequirement(), i++) ;
        return finalValue;
    }
}
