/*
 * An empty class that declares no members.
 */
using UnityEngine;

public class EndingTools {
}
