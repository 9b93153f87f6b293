using System.Drawing;
using System.Windows.Forms;

namespace Talbevik_Editor
{
    partial class WndSplashScreen
    {
        private Label LabelTitle;
        private Label LabelStatus;

        private void InitializeComponent()
        {
            LabelTitle = new Label();
            LabelStatus = new Label();
            SuspendLayout();
            // 
            // LabelTitle
            // 
            LabelTitle.AutoSize = true;
            LabelTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LabelTitle.Location = new Point(12, 20);
            LabelTitle.Name = "LabelTitle";
            LabelTitle.Size = new Size(279, 21);
            LabelTitle.TabIndex = 0;
            LabelTitle.Text = "Talbevik's Revenge II: Call of Booty";
            // 
            // LabelStatus
            // 
            LabelStatus.AutoSize = true;
            LabelStatus.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LabelStatus.Location = new Point(14, 56);
            LabelStatus.Name = "LabelStatus";
            LabelStatus.Size = new Size(160, 13);
            LabelStatus.TabIndex = 1;
            LabelStatus.Text = "Loading the trivia into yer ship...";
            // 
            // WndSplashScreen
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(320, 90);
            Controls.Add(LabelStatus);
            Controls.Add(LabelTitle);
            FormBorderStyle = FormBorderStyle.None;
            Name = "WndSplashScreen";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Talbevik's Revenge II";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
