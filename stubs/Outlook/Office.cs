// Stand-in for the host's shared Office types (Microsoft.Office.Core) that the add-in uses.
using System.Globalization;

namespace Microsoft.Office.Core
{
    public enum MsoAppLanguageID
    {
        msoLanguageIDInstall = 1,
        msoLanguageIDUI = 2
    }

    public class LanguageSettings
    {
        internal LanguageSettings()
        {
        }

        // The stand-in host is installed and shown in the user's UI language.
        public int get_LanguageID(MsoAppLanguageID id)
        {
            return CultureInfo.CurrentUICulture.LCID;
        }
    }
}
