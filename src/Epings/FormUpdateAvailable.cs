/*
 * Shows a dialog about an available program update, built by InitializeComponent and then given
 * translated title and button text through StringHelper. On load it reads the shared
 * Patcher.VersionUpdate: it may replace the heading text, fetch HTML details from the website into
 * the embedded browser, and hide Download when there is no download URL. Download opens that URL
 * in a new process, and because its DialogResult is OK, a modal dialog then closes with that
 * result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Epings.Core;

namespace Epings
{
    public class FormUpdateAvailable : Form
    {
        private void InitializeComponent()
        {
            ComponentResourceManager res = new ComponentResourceManager(typeof(FormUpdateAvailable));
            this.buttonDownload = new Button();
            this.buttonCancel = new Button();
            this.labelTitle = new Label();
            this.webBrowserDescription = new WebBrowser();
            base.SuspendLayout();
            this.buttonDownload.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.buttonDownload.DialogResult = DialogResult.OK;
            this.buttonDownload.Location = new Point(12, 243);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new Size(75, 23);
            this.buttonDownload.TabIndex = 0;
            this.buttonDownload.Text = "&Download";
            this.buttonDownload.UseVisualStyleBackColor = true;
            this.buttonDownload.Click += new EventHandler(this.buttonDownload_Click);
            this.buttonCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(283, 243);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.labelTitle.Location = new Point(12, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(321, 15);
            this.labelTitle.TabIndex = 3;
            this.labelTitle.Text = "An update for Epings is available.";
            this.webBrowserDescription.AllowWebBrowserDrop = false;
            this.webBrowserDescription.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.webBrowserDescription.Location = new Point(12, 27);
            this.webBrowserDescription.MinimumSize = new Size(20, 20);
            this.webBrowserDescription.Name = "webBrowserDescription";
            this.webBrowserDescription.ScriptErrorsSuppressed = true;
            this.webBrowserDescription.Size = new Size(346, 210);
            this.webBrowserDescription.TabIndex = 4;
            base.AcceptButton = this.buttonDownload;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.buttonCancel;
            base.ClientSize = new Size(370, 278);
            base.Controls.Add(this.webBrowserDescription);
            base.Controls.Add(this.labelTitle);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.buttonDownload);
            base.Icon = ((Icon)res.GetObject("$this.Icon"));
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormUpdateAvailable";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Epings Update is Available";
            base.Load += new EventHandler(this.FormUpdateAvailable_Load);
            base.ResumeLayout(false);
        }

        public FormUpdateAvailable()
        {
            // Must run first, because the lines after it set text on controls that it creates.
            this.InitializeComponent();
            this.Text = StringHelper.Get("UpdateAvailableTitle");
            this.labelTitle.Text = StringHelper.Get("UpdateAvailableText");
            this.buttonDownload.Text = StringHelper.Get("UpdateAvailableDownload");
            this.buttonCancel.Text = StringHelper.Get("UpdateAvailableCancel");
        }

        /// <summary>
        /// When only Patcher.LevelsetUpdate is set, the form stays open with its translated default
        /// text; when neither update is set, it closes as soon as it loads.
        /// </summary>
        private void FormUpdateAvailable_Load(object sender, EventArgs e)
        {
            if (Patcher.VersionUpdate != null)
            {
                if (!String.IsNullOrEmpty(Patcher.VersionUpdate.upgradeText))
                {
                    this.labelTitle.Text = Patcher.VersionUpdate.upgradeText;
                }

                // Keeps the text after the last "?", so "page?p=42" gives "p=42". Without a "?",
                // LastIndexOf returns -1 and the whole URL is passed on. Without a URL there are no
                // details to show.
                if (!String.IsNullOrEmpty(Patcher.VersionUpdate.upgradeMoreDetailsUrl))
                {
                    String listingOrPost = Patcher.VersionUpdate.upgradeMoreDetailsUrl.Substring(Patcher.VersionUpdate.upgradeMoreDetailsUrl.LastIndexOf("?") + 1);
                    String details = Patcher.RequestDetailsFromWebsite(listingOrPost);
                    if (!String.IsNullOrEmpty(details))
                    {
                        this.webBrowserDescription.DocumentText = details;
                    }
                }

                // Without a download URL, Cancel is the only visible button.
                if (String.IsNullOrEmpty(Patcher.VersionUpdate.upgradeDownloadUrl))
                {
                    this.buttonDownload.Visible = false;
                }
            }
            else if (Patcher.LevelsetUpdate != null)
            {
            }
            else
            {
                this.Close();
            }
        }

        private void buttonDownload_Click(object sender, EventArgs e)
        {
            if (Patcher.VersionUpdate != null)
            {
                Patcher.OpenUrlInNewProcess(Patcher.VersionUpdate.upgradeDownloadUrl);
            }
        }

        /// <summary>
        /// Frees components only on an explicit dispose, then lets the Form base class release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private Button buttonDownload;
        private Button buttonCancel;
        private Label labelTitle;
        private WebBrowser webBrowserDescription;
        private IContainer components;
    }
}
