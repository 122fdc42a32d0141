using DevComponents.DotNetBar;
using System;
using Office365Export.Presenter;
using System.Windows.Forms;
using Office365Export.View;

namespace Office365Export
{
    partial class MainForm 
    {
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.TableLayoutPanel tblPanel_Main;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.tblPanel_Main = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tblPanel_Main
            // 
            this.tblPanel_Main.BackColor = System.Drawing.Color.Transparent;
            this.tblPanel_Main.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tblPanel_Main.ColumnCount = 1;
            this.tblPanel_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblPanel_Main.ForeColor = System.Drawing.Color.Black;
            this.tblPanel_Main.Location = new System.Drawing.Point(0, 0);
            this.tblPanel_Main.Name = "tblPanel_Main";
            this.tblPanel_Main.RowCount = 1;
            this.tblPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanel_Main.Size = new System.Drawing.Size(784, 562);
            this.tblPanel_Main.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.tblPanel_Main);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.HelpButton = true;
            this.HelpButtonText = "Buy";
            this.HelpButtonVisible = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.SettingsButtonText = "About Us";
            this.SettingsButtonVisible = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.SettingsButtonClick += new System.EventHandler(this.MainForm_SettingsButtonClick);
            this.HelpButtonClick += new System.EventHandler(this.MainForm_HelpButtonClick);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.MainForm_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
