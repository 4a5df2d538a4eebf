/*
 * MonoBehaviour whose Start and Update have empty bodies.
 */
using UnityEngine;

public class ToSnakeCaseTest : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
