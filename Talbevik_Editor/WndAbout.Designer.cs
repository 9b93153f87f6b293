using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Talbevik_Editor
{
    partial class WndAbout
    {
        private IContainer components;
        private RichTextBox RichTextDescription;
        private LinkLabel LinkTelnovio;
        private Button BtnOk;
        private LinkLabel LinkSpecular;
        private Label LabelTitle;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WndAbout));
            RichTextDescription = new RichTextBox();
            LinkTelnovio = new LinkLabel();
            BtnOk = new Button();
            LinkSpecular = new LinkLabel();
            LabelTitle = new Label();
            SuspendLayout();
            // 
            // RichTextDescription
            // 
            RichTextDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            RichTextDescription.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            RichTextDescription.Location = new Point(12, 51);
            RichTextDescription.Name = "RichTextDescription";
            RichTextDescription.ReadOnly = true;
            RichTextDescription.Size = new Size(426, 219);
            RichTextDescription.TabIndex = 0;
            RichTextDescription.Text = resources.GetString("RichTextDescription.Text");
            // 
            // LinkTelnovio
            // 
            LinkTelnovio.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            LinkTelnovio.AutoSize = true;
            LinkTelnovio.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LinkTelnovio.Location = new Point(12, 284);
            LinkTelnovio.Name = "LinkTelnovio";
            LinkTelnovio.Size = new Size(107, 13);
            LinkTelnovio.TabIndex = 1;
            LinkTelnovio.TabStop = true;
            LinkTelnovio.Text = "TelnoVio Website";
            LinkTelnovio.LinkClicked += GenericLinkClicked;
            // 
            // BtnOk
            // 
            BtnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtnOk.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            BtnOk.Location = new Point(333, 323);
            BtnOk.Name = "BtnOk";
            BtnOk.Size = new Size(104, 31);
            BtnOk.TabIndex = 3;
            BtnOk.Text = "OK";
            BtnOk.UseVisualStyleBackColor = true;
            BtnOk.Click += BtnOk_Click;
            // 
            // LinkSpecular
            // 
            LinkSpecular.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            LinkSpecular.AutoSize = true;
            LinkSpecular.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LinkSpecular.Location = new Point(12, 305);
            LinkSpecular.Name = "LinkSpecular";
            LinkSpecular.Size = new Size(135, 13);
            LinkSpecular.TabIndex = 2;
            LinkSpecular.TabStop = true;
            LinkSpecular.Text = "Harborlight Website";
            LinkSpecular.LinkClicked += GenericLinkClicked;
            // 
            // LabelTitle
            // 
            LabelTitle.AutoSize = true;
            LabelTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LabelTitle.Location = new Point(8, 15);
            LabelTitle.Name = "LabelTitle";
            LabelTitle.Size = new Size(279, 21);
            LabelTitle.TabIndex = 4;
            LabelTitle.Text = "Talbevik's Revenge II: Call of Booty";
            // 
            // WndAbout
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(447, 363);
            Controls.Add(LabelTitle);
            Controls.Add(LinkSpecular);
            Controls.Add(BtnOk);
            Controls.Add(LinkTelnovio);
            Controls.Add(RichTextDescription);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Icon = (Icon) resources.GetObject("$this.Icon");
            Name = "WndAbout";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
