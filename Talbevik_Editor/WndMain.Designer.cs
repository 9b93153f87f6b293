using System.ComponentModel;

namespace Talbevik_Editor
{
    partial class WndMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WndMain));
            this.Images = new System.Windows.Forms.ImageList(this.components);
            this.TimerTalbevik = new System.Windows.Forms.Timer(this.components);
            this.BtnLaunch = new System.Windows.Forms.Button();
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.MenuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFullscreen = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemTriviaPacks = new System.Windows.Forms.ToolStripMenuItem();
            this.MainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // Images
            // 
            this.Images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Images.ImageStream")));
            this.Images.TransparentColor = System.Drawing.Color.Transparent;
            this.Images.Images.SetKeyName(0, "skull-44535_640.png");
            // 
            // TimerTalbevik
            // 
            this.TimerTalbevik.Interval = 1000;
            this.TimerTalbevik.Tick += new System.EventHandler(this.TimerTalbevik_Tick);
            // 
            // BtnLaunch
            // 
            this.BtnLaunch.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BtnLaunch.Font = new System.Drawing.Font("Segoe UI", 20.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnLaunch.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.BtnLaunch.ImageIndex = 0;
            this.BtnLaunch.ImageList = this.Images;
            this.BtnLaunch.Location = new System.Drawing.Point(36, 26);
            this.BtnLaunch.Name = "BtnLaunch";
            this.BtnLaunch.Size = new System.Drawing.Size(341, 139);
            this.BtnLaunch.TabIndex = 0;
            this.BtnLaunch.Text = "LAUNCH YER SHIP!";
            this.BtnLaunch.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BtnLaunch.UseVisualStyleBackColor = true;
            this.BtnLaunch.Click += new System.EventHandler(this.BtnLaunch_Click);
            // 
            // MainMenu
            // 
            this.MainMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuOptions,
            this.MenuItemAbout});
            this.MainMenu.Location = new System.Drawing.Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(412, 24);
            this.MainMenu.TabIndex = 1;
            this.MainMenu.Text = "menuStrip1";
            // 
            // MenuOptions
            // 
            this.MenuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFullscreen,
            this.MenuItemTriviaPacks});
            this.MenuOptions.Name = "MenuOptions";
            this.MenuOptions.Size = new System.Drawing.Size(61, 20);
            this.MenuOptions.Text = "&Options";
            // 
            // MenuFullscreen
            // 
            this.MenuFullscreen.CheckOnClick = true;
            this.MenuFullscreen.Name = "MenuFullscreen";
            this.MenuFullscreen.Size = new System.Drawing.Size(180, 22);
            this.MenuFullscreen.Text = "Fullscreen Mode";
            // 
            // MenuItemAbout
            // 
            this.MenuItemAbout.Name = "MenuItemAbout";
            this.MenuItemAbout.Size = new System.Drawing.Size(52, 20);
            this.MenuItemAbout.Text = "&About";
            this.MenuItemAbout.Click += new System.EventHandler(this.MenuItemAbout_Click);
            // 
            // MenuItemTriviaPacks
            // 
            this.MenuItemTriviaPacks.Name = "MenuItemTriviaPacks";
            this.MenuItemTriviaPacks.Size = new System.Drawing.Size(180, 22);
            this.MenuItemTriviaPacks.Text = "Trivia Pack";
            // 
            // WndMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 170);
            this.Controls.Add(this.BtnLaunch);
            this.Controls.Add(this.MainMenu);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.MainMenu;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WndMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Talbevik\'s Revenge II: Call of Booty";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WndMain_FormClosing);
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button BtnLaunch;
        private System.Windows.Forms.ImageList Images;
        private System.Windows.Forms.Timer TimerTalbevik;
        private System.Windows.Forms.MenuStrip MainMenu;
        private System.Windows.Forms.ToolStripMenuItem MenuOptions;
        private System.Windows.Forms.ToolStripMenuItem MenuFullscreen;
        private System.Windows.Forms.ToolStripMenuItem MenuItemAbout;
        private System.Windows.Forms.ToolStripMenuItem MenuItemTriviaPacks;
    }
}
