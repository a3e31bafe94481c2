namespace Zenmetor
{
    /// <summary>
    /// Base of a package's logger: one named logger a class.
    /// </summary>
    public class LoggerSingleton<T> where T : LoggerSingleton<T>
    {
        public string loggerName { get; private set; }

        protected void SetLoggerName(string name)
        {
            loggerName = name;
        }
    }
}
