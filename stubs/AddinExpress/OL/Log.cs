// Replacement of the add-in framework: its message log.
using System;
using System.Collections.Generic;
using System.IO;

namespace AddinExpress.OL
{
    public static class Log
    {
        private static readonly List<string> messages = new List<string>();

        public static void AddMessage(string text)
        {
            lock (messages)
            {
                messages.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text);
            }
        }

        public static void Save(string path)
        {
            lock (messages)
            {
                File.WriteAllLines(path, messages);
            }
        }
    }
}
