using System;
using System.IO;

namespace SELVARIA.AuthorPoint.APException
{
    /// <summary>
    /// The program's log. WriteLog appends a dated line with the message and, when one was set,
    /// the Description of the error that goes with it.
    /// </summary>
    public class AuthorPointException : Exception
    {
        private static readonly object logLock = new object();
        private string description = "";

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public void WriteLog(string logFilePath, string message)
        {
            lock (logLock)
            {
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message.TrimEnd();
                if (description != "") line += " : " + description;
                description = "";
                File.AppendAllText(logFilePath, line + Environment.NewLine);
            }
        }
    }
}
