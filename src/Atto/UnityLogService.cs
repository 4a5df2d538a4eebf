namespace Atto.Services
{
    /// <summary>
    /// Prints through UnityEngine.Debug. Without arguments the text is printed as it is, braces
    /// included.
    /// </summary>
    public class UnityLogService : ILogService
    {
        public void Debug(string format, params object[] args) => UnityEngine.Debug.Log(Format(format, args));

        public void Warning(string format, params object[] args) => UnityEngine.Debug.LogWarning(Format(format, args));

        public void Error(string format, params object[] args) => UnityEngine.Debug.LogError(Format(format, args));

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
