using System.Windows.Controls;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// Interaction logic for VideoPlayer.xaml
    /// </summary>
    public partial class VideoPlayer : UserControl
    {
        /// <summary>
        /// Code-behind only; the MediaPlayer element and its settings are declared in the XAML.
        /// </summary>
        public VideoPlayer()
        {
            // Builds the XAML tree; MediaPlayer stays null until this call returns.
            InitializeComponent();
        }
    }
}
