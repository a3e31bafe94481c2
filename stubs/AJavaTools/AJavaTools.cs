// Stand-in for the AJavaTools Android plugin (not the plugin): the build flavour and the app's
// Android string resources, read from Plugins/Android/res/values/strings.xml next to the build.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AJavaTools
{
    public static class Properties
    {
        /// <summary>The build setting: false for the Google build.</summary>
        public static bool amazonBuild;

        public static bool IsBuildAmazon() => amazonBuild;
    }

    public static class UI
    {
        public static string GetString(string name) =>
            XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Plugins/Android/res/values/strings.xml"))
                .Root.Elements("string").First(e => (string)e.Attribute("name") == name).Value;
    }
}
