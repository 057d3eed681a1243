namespace ZENSANO
{
    partial class Form1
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
            if (disposing && (components != null))
            {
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
            this.COMComboBox = new System.Windows.Forms.ComboBox();
            this.COMPortLabel = new System.Windows.Forms.Label();
            this.optionsPanel = new System.Windows.Forms.Panel();
            this.englishRadioButton = new System.Windows.Forms.RadioButton();
            this.germanRadioButton = new System.Windows.Forms.RadioButton();
            this.languageLabel = new System.Windows.Forms.Label();
            this.optionsLabel = new System.Windows.Forms.Label();
            this.connectButton = new System.Windows.Forms.Button();
            this.bootloaderButton = new System.Windows.Forms.Button();
            this.programButton = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.resultTextBox = new System.Windows.Forms.TextBox();
            this.hexOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.fileTextBox = new System.Windows.Forms.TextBox();
            this.filePathLabel = new System.Windows.Forms.Label();
            this.openHexButton = new System.Windows.Forms.Button();
            this.disconnectButton = new System.Windows.Forms.Button();
            this.progressLabel = new System.Windows.Forms.Label();
            this.procentLabel = new System.Windows.Forms.Label();
            this.refreshButton = new System.Windows.Forms.Button();
            this.optionsPanel.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // COMComboBox
            // 
            this.COMComboBox.FormattingEnabled = true;
            this.COMComboBox.Location = new System.Drawing.Point(216, 14);
            this.COMComboBox.Name = "COMComboBox";
            this.COMComboBox.Size = new System.Drawing.Size(72, 21);
            this.COMComboBox.TabIndex = 0;
            // 
            // COMPortLabel
            // 
            this.COMPortLabel.AutoSize = true;
            this.COMPortLabel.Location = new System.Drawing.Point(159, 18);
            this.COMPortLabel.Name = "COMPortLabel";
            this.COMPortLabel.Size = new System.Drawing.Size(56, 13);
            this.COMPortLabel.TabIndex = 1;
            this.COMPortLabel.Text = "COM Port:";
            // 
            // optionsPanel
            // 
            this.optionsPanel.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.optionsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.optionsPanel.Controls.Add(this.englishRadioButton);
            this.optionsPanel.Controls.Add(this.germanRadioButton);
            this.optionsPanel.Controls.Add(this.languageLabel);
            this.optionsPanel.Controls.Add(this.optionsLabel);
            this.optionsPanel.Location = new System.Drawing.Point(10, 8);
            this.optionsPanel.Name = "optionsPanel";
            this.optionsPanel.Size = new System.Drawing.Size(143, 89);
            this.optionsPanel.TabIndex = 2;
            // 
            // englishRadioButton
            // 
            this.englishRadioButton.AutoSize = true;
            this.englishRadioButton.Location = new System.Drawing.Point(49, 58);
            this.englishRadioButton.Name = "englishRadioButton";
            this.englishRadioButton.Size = new System.Drawing.Size(59, 17);
            this.englishRadioButton.TabIndex = 3;
            this.englishRadioButton.TabStop = true;
            this.englishRadioButton.Text = "English";
            this.englishRadioButton.UseVisualStyleBackColor = true;
            this.englishRadioButton.Click += new System.EventHandler(this.englishRadioButton_Click);
            // 
            // germanRadioButton
            // 
            this.germanRadioButton.AutoSize = true;
            this.germanRadioButton.Location = new System.Drawing.Point(49, 39);
            this.germanRadioButton.Name = "germanRadioButton";
            this.germanRadioButton.Size = new System.Drawing.Size(65, 17);
            this.germanRadioButton.TabIndex = 2;
            this.germanRadioButton.TabStop = true;
            this.germanRadioButton.Text = "Deutsch";
            this.germanRadioButton.UseVisualStyleBackColor = true;
            this.germanRadioButton.Click += new System.EventHandler(this.germanRadioButton_Click);
            // 
            // languageLabel
            // 
            this.languageLabel.AutoSize = true;
            this.languageLabel.Location = new System.Drawing.Point(29, 22);
            this.languageLabel.Name = "languageLabel";
            this.languageLabel.Size = new System.Drawing.Size(58, 13);
            this.languageLabel.TabIndex = 1;
            this.languageLabel.Text = "Language:";
            // 
            // optionsLabel
            // 
            this.optionsLabel.AutoSize = true;
            this.optionsLabel.Location = new System.Drawing.Point(8, 4);
            this.optionsLabel.Name = "optionsLabel";
            this.optionsLabel.Size = new System.Drawing.Size(46, 13);
            this.optionsLabel.TabIndex = 0;
            this.optionsLabel.Text = "Options:";
            // 
            // connectButton
            // 
            this.connectButton.Location = new System.Drawing.Point(158, 40);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(130, 28);
            this.connectButton.TabIndex = 3;
            this.connectButton.Text = "Connect";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
            // 
            // bootloaderButton
            // 
            this.bootloaderButton.Location = new System.Drawing.Point(158, 69);
            this.bootloaderButton.Name = "bootloaderButton";
            this.bootloaderButton.Size = new System.Drawing.Size(130, 28);
            this.bootloaderButton.TabIndex = 4;
            this.bootloaderButton.Text = "Bootloader version";
            this.bootloaderButton.UseVisualStyleBackColor = true;
            this.bootloaderButton.Click += new System.EventHandler(this.bootloaderButton_Click);
            // 
            // programButton
            // 
            this.programButton.Location = new System.Drawing.Point(289, 69);
            this.programButton.Name = "programButton";
            this.programButton.Size = new System.Drawing.Size(130, 28);
            this.programButton.TabIndex = 5;
            this.programButton.Text = "Program";
            this.programButton.UseVisualStyleBackColor = true;
            this.programButton.Click += new System.EventHandler(this.programButton_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(10, 121);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(406, 23);
            this.progressBar.TabIndex = 9;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 347);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(422, 22);
            this.statusStrip1.TabIndex = 11;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(79, 17);
            this.statusLabel.Text = "Disconnected";
            // 
            // resultTextBox
            // 
            this.resultTextBox.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.resultTextBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.resultTextBox.Location = new System.Drawing.Point(10, 178);
            this.resultTextBox.Multiline = true;
            this.resultTextBox.Name = "resultTextBox";
            this.resultTextBox.ReadOnly = true;
            this.resultTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.resultTextBox.Size = new System.Drawing.Size(405, 166);
            this.resultTextBox.TabIndex = 12;
            this.resultTextBox.TextChanged += new System.EventHandler(this.resultTextBox_TextChanged);
            // 
            // fileTextBox
            // 
            this.fileTextBox.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.fileTextBox.Location = new System.Drawing.Point(71, 152);
            this.fileTextBox.Name = "fileTextBox";
            this.fileTextBox.ReadOnly = true;
            this.fileTextBox.Size = new System.Drawing.Size(263, 20);
            this.fileTextBox.TabIndex = 13;
            // 
            // filePathLabel
            // 
            this.filePathLabel.AutoSize = true;
            this.filePathLabel.Location = new System.Drawing.Point(13, 155);
            this.filePathLabel.Name = "filePathLabel";
            this.filePathLabel.Size = new System.Drawing.Size(50, 13);
            this.filePathLabel.TabIndex = 14;
            this.filePathLabel.Text = "File path:";
            // 
            // openHexButton
            // 
            this.openHexButton.Location = new System.Drawing.Point(341, 150);
            this.openHexButton.Name = "openHexButton";
            this.openHexButton.Size = new System.Drawing.Size(75, 24);
            this.openHexButton.TabIndex = 15;
            this.openHexButton.Text = "Open hex";
            this.openHexButton.UseVisualStyleBackColor = true;
            this.openHexButton.Click += new System.EventHandler(this.openHexButton_Click);
            // 
            // disconnectButton
            // 
            this.disconnectButton.Location = new System.Drawing.Point(289, 40);
            this.disconnectButton.Name = "disconnectButton";
            this.disconnectButton.Size = new System.Drawing.Size(130, 28);
            this.disconnectButton.TabIndex = 16;
            this.disconnectButton.Text = "Disconnect";
            this.disconnectButton.UseVisualStyleBackColor = true;
            this.disconnectButton.Click += new System.EventHandler(this.disconnectButton_Click);
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.Location = new System.Drawing.Point(14, 103);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(51, 13);
            this.progressLabel.TabIndex = 17;
            this.progressLabel.Text = "Progress:";
            // 
            // procentLabel
            // 
            this.procentLabel.AutoSize = true;
            this.procentLabel.Location = new System.Drawing.Point(64, 103);
            this.procentLabel.Name = "procentLabel";
            this.procentLabel.Size = new System.Drawing.Size(21, 13);
            this.procentLabel.TabIndex = 18;
            this.procentLabel.Text = "0%";
            // 
            // refreshButton
            // 
            this.refreshButton.Location = new System.Drawing.Point(289, 11);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(130, 28);
            this.refreshButton.TabIndex = 19;
            this.refreshButton.Text = "Refresh";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 369);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.procentLabel);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.disconnectButton);
            this.Controls.Add(this.openHexButton);
            this.Controls.Add(this.filePathLabel);
            this.Controls.Add(this.fileTextBox);
            this.Controls.Add(this.resultTextBox);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.programButton);
            this.Controls.Add(this.bootloaderButton);
            this.Controls.Add(this.connectButton);
            this.Controls.Add(this.optionsPanel);
            this.Controls.Add(this.COMPortLabel);
            this.Controls.Add(this.COMComboBox);
            this.Name = "Form1";
            this.Text = "Software Updater";
            this.optionsPanel.ResumeLayout(false);
            this.optionsPanel.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox COMComboBox;
        private System.Windows.Forms.Label COMPortLabel;
        private System.Windows.Forms.Panel optionsPanel;
        private System.Windows.Forms.Label optionsLabel;
        private System.Windows.Forms.Label languageLabel;
        private System.Windows.Forms.RadioButton englishRadioButton;
        private System.Windows.Forms.RadioButton germanRadioButton;
        private System.Windows.Forms.Button connectButton;
        private System.Windows.Forms.Button bootloaderButton;
        private System.Windows.Forms.Button programButton;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.TextBox resultTextBox;
        private System.Windows.Forms.OpenFileDialog hexOpenFileDialog;
        private System.Windows.Forms.TextBox fileTextBox;
        private System.Windows.Forms.Label filePathLabel;
        private System.Windows.Forms.Button openHexButton;
        private System.Windows.Forms.Button disconnectButton;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Label procentLabel;
        private System.Windows.Forms.Button refreshButton;
    }
}
