using System.Windows.Forms;

namespace Talbevik_Editor
{
    /// <summary>
    /// Shown while the first trivia script is made.
    /// </summary>
    public partial class WndSplashScreen : Form
    {
        public WndSplashScreen()
        {
            InitializeComponent();
        }
    }
}
