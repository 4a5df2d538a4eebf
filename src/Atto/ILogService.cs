namespace Atto.Services
{
    /// <summary>
    /// Log with {0}-style format strings, as string.Format takes them.
    /// </summary>
    public interface ILogService
    {
        void Debug(string format, params object[] args);
        void Warning(string format, params object[] args);
        void Error(string format, params object[] args);
    }
}
