// Stand-in for Unity's Display (a 1920x1080 monitor) and ColorUtility.
namespace UnityEngine
{
    public class Display
    {
        public static Display main { get; } = new Display();
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public static class ColorUtility
    {
        /// <summary>"RRGGBB" in upper-case hex.</summary>
        public static string ToHtmlStringRGB(Color color) => $"{B(color.r):X2}{B(color.g):X2}{B(color.b):X2}";
        static int B(float v) => Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
    }
}
