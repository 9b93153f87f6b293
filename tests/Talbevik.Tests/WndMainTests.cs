using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Talbevik_Editor;
using Xunit;

namespace Talbevik.Tests
{
    public class WndMainTests
    {
        [Fact]
        public void TheLauncherMakesItsFirstScriptAndWritesItOnClosing()
        {
            File.Delete(GlobalConfig.MLOutFile);
            var main = typeof(WndMain).Assembly.GetType("Talbevik_Editor.Program")
                .GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var ui = new Thread(() => main.Invoke(null, null));
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();

            // The main window shows once the worker has made the first script.
            WndMain form = null;
            for (var i = 0; i < 600 && form == null; i++)
            {
                Thread.Sleep(100);
                form = Application.OpenForms.OfType<WndMain>().FirstOrDefault(f => f.Visible);
            }
            Assert.NotNull(form);
            form.Invoke((Action)form.Close);
            Assert.True(ui.Join(30000));

            var ml = File.ReadAllBytes(GlobalConfig.MLOutFile);
            Assert.Equal(GlobalConfig.ML_SIZE, ml.Length);
            var text = Encoding.ASCII.GetString(ml);
            Assert.Contains(TriviaSet.Load(GlobalConfig.TriviaPackFile).Units,
                u => text.Contains("\"" + u.Question.Substring(0, 20)));
        }
    }
}
