using System;
using WintoolNET209;

// Read by reflection: default admin password, window background colour, help page name.
[assembly: ApplicationPassword("admin")]
[assembly: BackgroundColor("LightSteelBlue")]
[assembly: MainWindow.HelpFilePath("index.html")]

namespace WintoolNET209
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ApplicationPassword : Attribute
    {
        public string defaultPassword;

        public ApplicationPassword(string defaultPassword)
        {
            this.defaultPassword = defaultPassword;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class BackgroundColor : Attribute
    {
        public string color;

        public BackgroundColor(string color)
        {
            this.color = color;
        }
    }

    public partial class MainWindow
    {
        [AttributeUsage(AttributeTargets.Assembly)]
        public class HelpFilePath : Attribute
        {
            public string path;

            public HelpFilePath(string path)
            {
                this.path = path;
            }
        }
    }
}
