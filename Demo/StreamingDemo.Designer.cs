namespace Demo
{
    partial class StreamingDemo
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
            this.groupBoxInstrument = new System.Windows.Forms.GroupBox();
            this.labelResource = new System.Windows.Forms.Label();
            this.comboBoxResource = new System.Windows.Forms.ComboBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.labelFrequency = new System.Windows.Forms.Label();
            this.numericUpDownFrequency = new System.Windows.Forms.NumericUpDown();
            this.comboBoxFreqUnit = new System.Windows.Forms.ComboBox();
            this.labelSpan = new System.Windows.Forms.Label();
            this.textBoxSpan = new System.Windows.Forms.TextBox();
            this.labelCaptureTime = new System.Windows.Forms.Label();
            this.numericUpDownCaptureTime = new System.Windows.Forms.NumericUpDown();
            this.comboBoxCaptureTimeUnit = new System.Windows.Forms.ComboBox();
            this.labelAtt = new System.Windows.Forms.Label();
            this.numericUpDownAtt = new System.Windows.Forms.NumericUpDown();
            this.labelAttUnit = new System.Windows.Forms.Label();
            this.labelPreAmp = new System.Windows.Forms.Label();
            this.comboBoxPreAmp = new System.Windows.Forms.ComboBox();
            this.buttonInstrumentSetting = new System.Windows.Forms.Button();
            this.groupBoxTransfer = new System.Windows.Forms.GroupBox();
            this.labelTransferMode = new System.Windows.Forms.Label();
            this.comboBoxTransferMode = new System.Windows.Forms.ComboBox();
            this.labelBufferSize = new System.Windows.Forms.Label();
            this.numericUpDownBufferSize = new System.Windows.Forms.NumericUpDown();
            this.comboBoxBufferSizeUnit = new System.Windows.Forms.ComboBox();
            this.labelDataSize = new System.Windows.Forms.Label();
            this.numericUpDownDataSize = new System.Windows.Forms.NumericUpDown();
            this.comboBoxDataSizeUnit = new System.Windows.Forms.ComboBox();
            this.checkBoxSaveData = new System.Windows.Forms.CheckBox();
            this.labelPath = new System.Windows.Forms.Label();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonAbort = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelProgress = new System.Windows.Forms.Label();
            this.labelSpeedCaption = new System.Windows.Forms.Label();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.labelTimeCaption = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.listViewMessage = new System.Windows.Forms.ListView();
            this.columnHeaderSeverity = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMessage = new System.Windows.Forms.ColumnHeader();
            this.groupBoxInstrument.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFrequency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCaptureTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAtt)).BeginInit();
            this.groupBoxTransfer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBufferSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDataSize)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxInstrument
            // 
            this.groupBoxInstrument.Controls.Add(this.labelResource);
            this.groupBoxInstrument.Controls.Add(this.comboBoxResource);
            this.groupBoxInstrument.Controls.Add(this.buttonSearch);
            this.groupBoxInstrument.Controls.Add(this.labelFrequency);
            this.groupBoxInstrument.Controls.Add(this.numericUpDownFrequency);
            this.groupBoxInstrument.Controls.Add(this.comboBoxFreqUnit);
            this.groupBoxInstrument.Controls.Add(this.labelSpan);
            this.groupBoxInstrument.Controls.Add(this.textBoxSpan);
            this.groupBoxInstrument.Controls.Add(this.labelCaptureTime);
            this.groupBoxInstrument.Controls.Add(this.numericUpDownCaptureTime);
            this.groupBoxInstrument.Controls.Add(this.comboBoxCaptureTimeUnit);
            this.groupBoxInstrument.Controls.Add(this.labelAtt);
            this.groupBoxInstrument.Controls.Add(this.numericUpDownAtt);
            this.groupBoxInstrument.Controls.Add(this.labelAttUnit);
            this.groupBoxInstrument.Controls.Add(this.labelPreAmp);
            this.groupBoxInstrument.Controls.Add(this.comboBoxPreAmp);
            this.groupBoxInstrument.Controls.Add(this.buttonInstrumentSetting);
            this.groupBoxInstrument.Location = new System.Drawing.Point(12, 12);
            this.groupBoxInstrument.Name = "groupBoxInstrument";
            this.groupBoxInstrument.Size = new System.Drawing.Size(320, 255);
            this.groupBoxInstrument.TabIndex = 0;
            this.groupBoxInstrument.TabStop = false;
            this.groupBoxInstrument.Text = "Instrument";
            // 
            // labelResource
            // 
            this.labelResource.AutoSize = true;
            this.labelResource.Location = new System.Drawing.Point(10, 27);
            this.labelResource.Name = "labelResource";
            this.labelResource.Text = "Resource";
            // 
            // comboBoxResource
            // 
            this.comboBoxResource.Location = new System.Drawing.Point(100, 23);
            this.comboBoxResource.Name = "comboBoxResource";
            this.comboBoxResource.Size = new System.Drawing.Size(145, 21);
            this.comboBoxResource.TabIndex = 0;
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(250, 22);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(60, 23);
            this.buttonSearch.TabIndex = 1;
            this.buttonSearch.Text = "Search";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // labelFrequency
            // 
            this.labelFrequency.AutoSize = true;
            this.labelFrequency.Location = new System.Drawing.Point(10, 58);
            this.labelFrequency.Name = "labelFrequency";
            this.labelFrequency.Text = "Center Freq.";
            // 
            // numericUpDownFrequency
            // 
            this.numericUpDownFrequency.DecimalPlaces = 3;
            this.numericUpDownFrequency.Location = new System.Drawing.Point(100, 55);
            this.numericUpDownFrequency.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.numericUpDownFrequency.Name = "numericUpDownFrequency";
            this.numericUpDownFrequency.Size = new System.Drawing.Size(140, 20);
            this.numericUpDownFrequency.TabIndex = 2;
            this.numericUpDownFrequency.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // comboBoxFreqUnit
            // 
            this.comboBoxFreqUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFreqUnit.Items.AddRange(new object[] { "Hz", "kHz", "MHz", "GHz" });
            this.comboBoxFreqUnit.Location = new System.Drawing.Point(245, 55);
            this.comboBoxFreqUnit.Name = "comboBoxFreqUnit";
            this.comboBoxFreqUnit.Size = new System.Drawing.Size(65, 21);
            this.comboBoxFreqUnit.TabIndex = 3;
            // 
            // labelSpan
            // 
            this.labelSpan.AutoSize = true;
            this.labelSpan.Location = new System.Drawing.Point(10, 90);
            this.labelSpan.Name = "labelSpan";
            this.labelSpan.Text = "Span";
            // 
            // textBoxSpan
            // 
            this.textBoxSpan.Location = new System.Drawing.Point(100, 87);
            this.textBoxSpan.Name = "textBoxSpan";
            this.textBoxSpan.Size = new System.Drawing.Size(140, 20);
            this.textBoxSpan.TabIndex = 4;
            this.textBoxSpan.Text = "10MHz";
            // 
            // labelCaptureTime
            // 
            this.labelCaptureTime.AutoSize = true;
            this.labelCaptureTime.Location = new System.Drawing.Point(10, 122);
            this.labelCaptureTime.Name = "labelCaptureTime";
            this.labelCaptureTime.Text = "Capture Time";
            // 
            // numericUpDownCaptureTime
            // 
            this.numericUpDownCaptureTime.DecimalPlaces = 3;
            this.numericUpDownCaptureTime.Location = new System.Drawing.Point(100, 119);
            this.numericUpDownCaptureTime.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numericUpDownCaptureTime.Name = "numericUpDownCaptureTime";
            this.numericUpDownCaptureTime.Size = new System.Drawing.Size(140, 20);
            this.numericUpDownCaptureTime.TabIndex = 5;
            this.numericUpDownCaptureTime.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // comboBoxCaptureTimeUnit
            // 
            this.comboBoxCaptureTimeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCaptureTimeUnit.Items.AddRange(new object[] { "us", "ms", "s" });
            this.comboBoxCaptureTimeUnit.Location = new System.Drawing.Point(245, 119);
            this.comboBoxCaptureTimeUnit.Name = "comboBoxCaptureTimeUnit";
            this.comboBoxCaptureTimeUnit.Size = new System.Drawing.Size(65, 21);
            this.comboBoxCaptureTimeUnit.TabIndex = 6;
            // 
            // labelAtt
            // 
            this.labelAtt.AutoSize = true;
            this.labelAtt.Location = new System.Drawing.Point(10, 154);
            this.labelAtt.Name = "labelAtt";
            this.labelAtt.Text = "Attenuator";
            // 
            // numericUpDownAtt
            // 
            this.numericUpDownAtt.Location = new System.Drawing.Point(100, 151);
            this.numericUpDownAtt.Name = "numericUpDownAtt";
            this.numericUpDownAtt.Size = new System.Drawing.Size(140, 20);
            this.numericUpDownAtt.TabIndex = 7;
            this.numericUpDownAtt.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // labelAttUnit
            // 
            this.labelAttUnit.AutoSize = true;
            this.labelAttUnit.Location = new System.Drawing.Point(245, 154);
            this.labelAttUnit.Name = "labelAttUnit";
            this.labelAttUnit.Text = "dB";
            // 
            // labelPreAmp
            // 
            this.labelPreAmp.AutoSize = true;
            this.labelPreAmp.Location = new System.Drawing.Point(10, 186);
            this.labelPreAmp.Name = "labelPreAmp";
            this.labelPreAmp.Text = "PreAmp";
            // 
            // comboBoxPreAmp
            // 
            this.comboBoxPreAmp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPreAmp.Items.AddRange(new object[] { "OFF", "ON" });
            this.comboBoxPreAmp.Location = new System.Drawing.Point(100, 183);
            this.comboBoxPreAmp.Name = "comboBoxPreAmp";
            this.comboBoxPreAmp.Size = new System.Drawing.Size(140, 21);
            this.comboBoxPreAmp.TabIndex = 8;
            // 
            // buttonInstrumentSetting
            // 
            this.buttonInstrumentSetting.Location = new System.Drawing.Point(100, 215);
            this.buttonInstrumentSetting.Name = "buttonInstrumentSetting";
            this.buttonInstrumentSetting.Size = new System.Drawing.Size(210, 28);
            this.buttonInstrumentSetting.TabIndex = 9;
            this.buttonInstrumentSetting.Text = "Instrument Setting";
            this.buttonInstrumentSetting.UseVisualStyleBackColor = true;
            this.buttonInstrumentSetting.Click += new System.EventHandler(this.buttonInstrumentSetting_Click);
            // 
            // groupBoxTransfer
            // 
            this.groupBoxTransfer.Controls.Add(this.labelTransferMode);
            this.groupBoxTransfer.Controls.Add(this.comboBoxTransferMode);
            this.groupBoxTransfer.Controls.Add(this.labelBufferSize);
            this.groupBoxTransfer.Controls.Add(this.numericUpDownBufferSize);
            this.groupBoxTransfer.Controls.Add(this.comboBoxBufferSizeUnit);
            this.groupBoxTransfer.Controls.Add(this.labelDataSize);
            this.groupBoxTransfer.Controls.Add(this.numericUpDownDataSize);
            this.groupBoxTransfer.Controls.Add(this.comboBoxDataSizeUnit);
            this.groupBoxTransfer.Controls.Add(this.checkBoxSaveData);
            this.groupBoxTransfer.Controls.Add(this.labelPath);
            this.groupBoxTransfer.Controls.Add(this.textBoxPath);
            this.groupBoxTransfer.Controls.Add(this.labelFileName);
            this.groupBoxTransfer.Controls.Add(this.textBoxFileName);
            this.groupBoxTransfer.Controls.Add(this.buttonStart);
            this.groupBoxTransfer.Controls.Add(this.buttonAbort);
            this.groupBoxTransfer.Location = new System.Drawing.Point(344, 12);
            this.groupBoxTransfer.Name = "groupBoxTransfer";
            this.groupBoxTransfer.Size = new System.Drawing.Size(320, 255);
            this.groupBoxTransfer.TabIndex = 1;
            this.groupBoxTransfer.TabStop = false;
            this.groupBoxTransfer.Text = "Data Transfer";
            // 
            // labelTransferMode
            // 
            this.labelTransferMode.AutoSize = true;
            this.labelTransferMode.Location = new System.Drawing.Point(10, 27);
            this.labelTransferMode.Name = "labelTransferMode";
            this.labelTransferMode.Text = "Transfer Mode";
            // 
            // comboBoxTransferMode
            // 
            this.comboBoxTransferMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTransferMode.Items.AddRange(new object[] { "PCIe", "USB3.0", "VISA (Ethernet)", "VISA (GPIB)", "VISA (USB2.0)" });
            this.comboBoxTransferMode.Location = new System.Drawing.Point(100, 23);
            this.comboBoxTransferMode.Name = "comboBoxTransferMode";
            this.comboBoxTransferMode.Size = new System.Drawing.Size(210, 21);
            this.comboBoxTransferMode.TabIndex = 0;
            // 
            // labelBufferSize
            // 
            this.labelBufferSize.AutoSize = true;
            this.labelBufferSize.Location = new System.Drawing.Point(10, 58);
            this.labelBufferSize.Name = "labelBufferSize";
            this.labelBufferSize.Text = "Buffer Size";
            // 
            // numericUpDownBufferSize
            // 
            this.numericUpDownBufferSize.Location = new System.Drawing.Point(100, 55);
            this.numericUpDownBufferSize.Maximum = new decimal(new int[] { 1048576, 0, 0, 0 });
            this.numericUpDownBufferSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownBufferSize.Name = "numericUpDownBufferSize";
            this.numericUpDownBufferSize.Size = new System.Drawing.Size(140, 20);
            this.numericUpDownBufferSize.TabIndex = 1;
            this.numericUpDownBufferSize.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // comboBoxBufferSizeUnit
            // 
            this.comboBoxBufferSizeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBufferSizeUnit.Items.AddRange(new object[] { "kB", "MB", "GB" });
            this.comboBoxBufferSizeUnit.Location = new System.Drawing.Point(245, 55);
            this.comboBoxBufferSizeUnit.Name = "comboBoxBufferSizeUnit";
            this.comboBoxBufferSizeUnit.Size = new System.Drawing.Size(65, 21);
            this.comboBoxBufferSizeUnit.TabIndex = 2;
            // 
            // labelDataSize
            // 
            this.labelDataSize.AutoSize = true;
            this.labelDataSize.Location = new System.Drawing.Point(10, 90);
            this.labelDataSize.Name = "labelDataSize";
            this.labelDataSize.Text = "Data Size";
            // 
            // numericUpDownDataSize
            // 
            this.numericUpDownDataSize.Location = new System.Drawing.Point(100, 87);
            this.numericUpDownDataSize.Maximum = new decimal(new int[] { 1048576, 0, 0, 0 });
            this.numericUpDownDataSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownDataSize.Name = "numericUpDownDataSize";
            this.numericUpDownDataSize.Size = new System.Drawing.Size(140, 20);
            this.numericUpDownDataSize.TabIndex = 3;
            this.numericUpDownDataSize.Value = new decimal(new int[] { 4, 0, 0, 0 });
            // 
            // comboBoxDataSizeUnit
            // 
            this.comboBoxDataSizeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDataSizeUnit.Items.AddRange(new object[] { "kB", "MB", "GB" });
            this.comboBoxDataSizeUnit.Location = new System.Drawing.Point(245, 87);
            this.comboBoxDataSizeUnit.Name = "comboBoxDataSizeUnit";
            this.comboBoxDataSizeUnit.Size = new System.Drawing.Size(65, 21);
            this.comboBoxDataSizeUnit.TabIndex = 4;
            // 
            // checkBoxSaveData
            // 
            this.checkBoxSaveData.AutoSize = true;
            this.checkBoxSaveData.Location = new System.Drawing.Point(100, 119);
            this.checkBoxSaveData.Name = "checkBoxSaveData";
            this.checkBoxSaveData.TabIndex = 5;
            this.checkBoxSaveData.Text = "Save Data";
            this.checkBoxSaveData.UseVisualStyleBackColor = true;
            // 
            // labelPath
            // 
            this.labelPath.AutoSize = true;
            this.labelPath.Location = new System.Drawing.Point(10, 154);
            this.labelPath.Name = "labelPath";
            this.labelPath.Text = "Path";
            // 
            // textBoxPath
            // 
            this.textBoxPath.Location = new System.Drawing.Point(100, 151);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.Size = new System.Drawing.Size(210, 20);
            this.textBoxPath.TabIndex = 6;
            // 
            // labelFileName
            // 
            this.labelFileName.AutoSize = true;
            this.labelFileName.Location = new System.Drawing.Point(10, 186);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Text = "File Name";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Location = new System.Drawing.Point(100, 183);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(210, 20);
            this.textBoxFileName.TabIndex = 7;
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(100, 215);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(100, 28);
            this.buttonStart.TabIndex = 8;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonAbort
            // 
            this.buttonAbort.Location = new System.Drawing.Point(210, 215);
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.Size = new System.Drawing.Size(100, 28);
            this.buttonAbort.TabIndex = 9;
            this.buttonAbort.Text = "Abort";
            this.buttonAbort.UseVisualStyleBackColor = true;
            this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 280);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(590, 20);
            this.progressBar.TabIndex = 2;
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.Location = new System.Drawing.Point(615, 283);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Text = "0 %";
            // 
            // labelSpeedCaption
            // 
            this.labelSpeedCaption.AutoSize = true;
            this.labelSpeedCaption.Location = new System.Drawing.Point(12, 312);
            this.labelSpeedCaption.Name = "labelSpeedCaption";
            this.labelSpeedCaption.Text = "Speed:";
            // 
            // labelSpeed
            // 
            this.labelSpeed.Location = new System.Drawing.Point(70, 312);
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Size = new System.Drawing.Size(150, 15);
            this.labelSpeed.Text = "-";
            // 
            // labelTimeCaption
            // 
            this.labelTimeCaption.AutoSize = true;
            this.labelTimeCaption.Location = new System.Drawing.Point(240, 312);
            this.labelTimeCaption.Name = "labelTimeCaption";
            this.labelTimeCaption.Text = "Time:";
            // 
            // labelTime
            // 
            this.labelTime.Location = new System.Drawing.Point(290, 312);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(150, 15);
            this.labelTime.Text = "-";
            // 
            // listViewMessage
            // 
            this.listViewMessage.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSeverity,
            this.columnHeaderMessage});
            this.listViewMessage.FullRowSelect = true;
            this.listViewMessage.Location = new System.Drawing.Point(12, 335);
            this.listViewMessage.Name = "listViewMessage";
            this.listViewMessage.Size = new System.Drawing.Size(652, 200);
            this.listViewMessage.TabIndex = 3;
            this.listViewMessage.UseCompatibleStateImageBehavior = false;
            this.listViewMessage.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderSeverity
            // 
            this.columnHeaderSeverity.Text = "Severity";
            this.columnHeaderSeverity.Width = 80;
            // 
            // columnHeaderMessage
            // 
            this.columnHeaderMessage.Text = "Message";
            this.columnHeaderMessage.Width = 1000;
            // 
            // StreamingDemo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(676, 547);
            this.Controls.Add(this.groupBoxInstrument);
            this.Controls.Add(this.groupBoxTransfer);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.labelSpeedCaption);
            this.Controls.Add(this.labelSpeed);
            this.Controls.Add(this.labelTimeCaption);
            this.Controls.Add(this.labelTime);
            this.Controls.Add(this.listViewMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "StreamingDemo";
            this.Text = "Streaming Demo";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.StreamingDemo_FormClosed);
            this.groupBoxInstrument.ResumeLayout(false);
            this.groupBoxInstrument.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFrequency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCaptureTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAtt)).EndInit();
            this.groupBoxTransfer.ResumeLayout(false);
            this.groupBoxTransfer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBufferSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDataSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxInstrument;
        private System.Windows.Forms.Label labelResource;
        private System.Windows.Forms.ComboBox comboBoxResource;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.Label labelFrequency;
        private System.Windows.Forms.NumericUpDown numericUpDownFrequency;
        private System.Windows.Forms.ComboBox comboBoxFreqUnit;
        private System.Windows.Forms.Label labelSpan;
        private System.Windows.Forms.TextBox textBoxSpan;
        private System.Windows.Forms.Label labelCaptureTime;
        private System.Windows.Forms.NumericUpDown numericUpDownCaptureTime;
        private System.Windows.Forms.ComboBox comboBoxCaptureTimeUnit;
        private System.Windows.Forms.Label labelAtt;
        private System.Windows.Forms.NumericUpDown numericUpDownAtt;
        private System.Windows.Forms.Label labelAttUnit;
        private System.Windows.Forms.Label labelPreAmp;
        private System.Windows.Forms.ComboBox comboBoxPreAmp;
        private System.Windows.Forms.Button buttonInstrumentSetting;
        private System.Windows.Forms.GroupBox groupBoxTransfer;
        private System.Windows.Forms.Label labelTransferMode;
        private System.Windows.Forms.ComboBox comboBoxTransferMode;
        private System.Windows.Forms.Label labelBufferSize;
        private System.Windows.Forms.NumericUpDown numericUpDownBufferSize;
        private System.Windows.Forms.ComboBox comboBoxBufferSizeUnit;
        private System.Windows.Forms.Label labelDataSize;
        private System.Windows.Forms.NumericUpDown numericUpDownDataSize;
        private System.Windows.Forms.ComboBox comboBoxDataSizeUnit;
        private System.Windows.Forms.CheckBox checkBoxSaveData;
        private System.Windows.Forms.Label labelPath;
        private System.Windows.Forms.TextBox textBoxPath;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonAbort;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.Label labelSpeedCaption;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.Label labelTimeCaption;
        private System.Windows.Forms.Label labelTime;
        private System.Windows.Forms.ListView listViewMessage;
        private System.Windows.Forms.ColumnHeader columnHeaderSeverity;
        private System.Windows.Forms.ColumnHeader columnHeaderMessage;
    }
}
