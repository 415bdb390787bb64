/*
 * Returns the running assembly's version as a string.
 */
using System;
using System.Reflection;

namespace UI.Helpers
{
    class ApplicationHelper
    {
        public static string GetSoftwareVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
