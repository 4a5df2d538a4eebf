/*
 * Event data carrying the ProCamera2D shake preset to play.
 */
using Com.LuisPedroFonseca.ProCamera2D;

public class E_CameraShake
{
    public ShakePreset shakePreset;
}
