/*
 * Three outcomes applied when a condition is true: display, hide or destroy.
 */
using UnityEngine;

public enum ProgressAlterationType
{
    DisplayIfTrue,
    HideIfTrue,
    DestroyIfTrue
}
