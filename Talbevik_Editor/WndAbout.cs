/*
 * About dialog whose two link labels each store a web address as link data, opened by one shared
 * click handler; OK closes it.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace Talbevik_Editor
{
    public partial class WndAbout : Form
    {
        public WndAbout()
        {
            InitializeComponent();

            // Each link spans the label's whole text, so any click on it carries this data.
            LinkTelnovio.Links.Add(0, LinkTelnovio.Text.Length, "https://www.telnovio.example/games.htm");
            LinkSpecular.Links.Add(0, LinkSpecular.Text.Length, "https://www.harborlight.example/talbevik/");
        }

        private void GenericLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Passes the address stored by the constructor to Process.Start.
            Process.Start((string) e.Link.LinkData);
        }

        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
