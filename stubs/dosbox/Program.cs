// Stand-in for DOSBox running the DOS trivia game (a host program that is not here). It is a
// plain window whose title holds TALBEVIK and which shows the arguments it was started with,
// until it is closed.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DosBoxStandIn
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var form = new Form { Text = "TALBEVIK - DOSBox stand-in", ClientSize = new Size(480, 120) };
            form.Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = "dosbox.exe " + string.Join(" ", args) + Environment.NewLine + Environment.NewLine
                    + "Working folder: " + Environment.CurrentDirectory
            });
            Application.Run(form);
        }
    }
}
