using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace WintoolNET209
{
    /// <summary>
    /// Interaction logic for CircularProgressBar.xaml
    /// </summary>
    public partial class CircularProgressBar : UserControl
    {
        /// <summary>
        /// Sets the default desired frame rate of all timelines to 30 frames per second
        /// (the WPF default is 60).
        /// </summary>
        static CircularProgressBar()
        {
            // This overrides the default on Timeline itself, so every animation in the application
            // without its own DesiredFrameRate runs at 30 fps, not just this spinner. The static
            // constructor applies it only once.
            Timeline.DesiredFrameRateProperty.OverrideMetadata(
            typeof(Timeline),
            new FrameworkPropertyMetadata { DefaultValue = 30 });
        }
        public CircularProgressBar()
        {
            InitializeComponent();
        }
    }
}
