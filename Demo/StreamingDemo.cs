/*
 * Runs a streaming capture from one window: each button handler first copies the controls into the
 * Param object, then either configures the instrument through a RemoteComm session or reads I/Q
 * data through the PCIe, USB3_0 or Ethernet object picked by the transfer mode. Start hands the
 * chosen transfer object whatever session Instrument Setting last opened, which is null until that
 * button has been used. Failures come back as false, with their text left in the static ErrorMsg
 * and shown in the message list. Progress arrives through each transfer object's TransferedData
 * event, and Abort raises the static event that matches the transfer mode.
 */
using System;
using System.Windows.Forms;

namespace Demo
{
    /// <summary>
    /// Main window: sets up the instrument over VISA and reads I/Q data in the chosen transfer
    /// mode, showing progress, speed, time and every message with its severity.
    /// </summary>
    public partial class StreamingDemo : Form
    {
        /// <summary>
        /// The last error, set by the transfer and remote classes when they return false.
        /// </summary>
        public static string ErrorMsg;

        public static event EventHandler AbortEthernetReadingHandler;
        public static event EventHandler AbortPCIeReadingHandler;
        public static event EventHandler AbortUSBReadingHandler;

        private Param param;
        private RemoteComm sa;
        private PCIe pcie;
        private USB3_0 usb;
        private Ethernet ethernet;

        public StreamingDemo()
        {
            InitializeComponent();

            // The unit, preamp and transfer combos are read back by casting SelectedIndex to an
            // enum, so their item order must match the enum order; these defaults are set through
            // the same casts.
            comboBoxFreqUnit.SelectedIndex = (int)FreqUnit.MHz;
            comboBoxCaptureTimeUnit.SelectedIndex = (int)TimeUnit.ms;
            comboBoxPreAmp.SelectedIndex = (int)SwitchMode.OFF;
            comboBoxTransferMode.SelectedIndex = (int)TransferMode.PCIe;
            comboBoxBufferSizeUnit.SelectedIndex = (int)DataUnit.MB;
            comboBoxDataSizeUnit.SelectedIndex = (int)DataUnit.MB;

            param = new Param();
            // Filling param here means the transfer objects below are built with the designer's
            // default values.
            UpdateParam();

            // Made once: their constructors subscribe to the abort events.
            pcie = new PCIe(sa, param);
            // sa is still null at this point; Start assigns the current session through the SA
            // property before every read.
            usb = new USB3_0(sa, param);
            ethernet = new Ethernet(sa, param);
            pcie.TransferedData += Transfer_TransferedData;
            usb.TransferedData += Transfer_TransferedData;
            ethernet.TransferedData += Transfer_TransferedData;
        }

        /// <summary>
        /// Adds the message to the message list with its severity, its lines joined into one.
        /// </summary>
        public void NewText(MessageText msg)
        {
            ListViewItem item = new ListViewItem(msg.severityLevel.ToString());
            // Carriage returns are dropped and line feeds become spaces, so "a\r\nb" shows as "a
            // b" in the single Message column.
            item.SubItems.Add(msg.message.Replace("\r", "").Replace("\n", " "));
            listViewMessage.Items.Add(item);
            item.EnsureVisible();
        }

        private void UpdateParam()
        {
            // Each button handler calls this first, so param reflects the controls at the moment
            // of the click.
            param.resource = comboBoxResource.Text;
            param.frequency = (double)numericUpDownFrequency.Value;
            param.freq_unit = (FreqUnit)comboBoxFreqUnit.SelectedIndex;
            param.span = textBoxSpan.Text;
            param.capturetime = (double)numericUpDownCaptureTime.Value;
            param.capturetime_unit = (TimeUnit)comboBoxCaptureTimeUnit.SelectedIndex;
            param.att = (int)numericUpDownAtt.Value;
            param.preamp = (SwitchMode)comboBoxPreAmp.SelectedIndex;
            param.transfermode = (TransferMode)comboBoxTransferMode.SelectedIndex;
            param.buffersize = (double)numericUpDownBufferSize.Value;
            param.buffersize_unit = (DataUnit)comboBoxBufferSizeUnit.SelectedIndex;
            param.datasize = (double)numericUpDownDataSize.Value;
            param.datasize_unit = (DataUnit)comboBoxDataSizeUnit.SelectedIndex;
            param.savedata = checkBoxSaveData.Checked;
            param.path = textBoxPath.Text;
            param.filename = textBoxFileName.Text;
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            // The first resource is selected only when the search succeeds and returns at least
            // one entry; otherwise the selection is left as it is.
            if (RemoteComm.search_resource(comboBoxResource) && comboBoxResource.Items.Count > 0)
            {
                comboBoxResource.SelectedIndex = 0;
            }
        }

        private void buttonInstrumentSetting_Click(object sender, EventArgs e)
        {
            UpdateParam();

            // One session at a time: the previous one is closed before the new one opens.
            if (sa != null)
            {
                // The old session is disposed before Initialize runs, so even if Initialize fails,
                // the old session is closed and sa refers to the new object.
                sa.Dispose();
            }
            sa = new RemoteComm();
            if (!sa.Initialize(param.resource))
            {
                // ErrorMsg is read straight after the failing call, since the next failing call
                // overwrites it.
                NewText(new MessageText(ErrorMsg, Severity.Error));
                return;
            }

            RemoteSequence sequence = new RemoteSequence(sa, param);
            // The sequence can reset PreAmp to OFF through this callback; param picks up the
            // change only at the next UpdateParam.
            sequence.ResetPreAmpHandler = (s, args) => comboBoxPreAmp.SelectedIndex = (int)SwitchMode.OFF;
            if (!sequence.Start())
            {
                NewText(new MessageText(ErrorMsg, Severity.Error));
                return;
            }
            NewText(new MessageText("[Instrument Setting]: " + param.resource + " is set.", Severity.Information));
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            UpdateParam();
            progressBar.Value = 0;
            labelProgress.Text = "0 %";

            string speed = string.Empty;
            string time = string.Empty;
            bool ret;
            switch (param.transfermode)
            {
                case TransferMode.PCIe:
                    pcie.SA = sa;
                    pcie.SETTING = param;
                    // The && short-circuits: if Open fails, ReadIQdata is skipped and ret is
                    // false, with ErrorMsg coming from Open.
                    ret = pcie.Open() && pcie.ReadIQdata(param, ref speed, ref time);
                    break;
                case TransferMode.USB3_0:
                    usb.SA = sa;
                    usb.SETTING = param;
                    ret = usb.Open() && usb.ReadIQdata(param, ref speed, ref time);
                    break;
                // Every mode other than PCIe and USB3_0, including all three VISA entries, goes
                // through the Ethernet object, which needs no Open call and is given the form
                // itself.
                default:
                    ethernet.SA = sa;
                    ethernet.SETTING = param;
                    ret = ethernet.ReadIQdata(param, ref speed, ref time, this);
                    break;
            }

            if (!ret)
            {
                NewText(new MessageText(ErrorMsg, Severity.Error));
                return;
            }
            // Speed and time change only on success; after a failure they keep the previous run's
            // text.
            labelSpeed.Text = speed;
            labelTime.Text = time;
        }

        private void buttonAbort_Click(object sender, EventArgs e)
        {
            EventHandler handler;
            // This is param.transfermode from the last UpdateParam, meaning the mode of the last
            // Start or Instrument Setting click, not the combo's current value.
            switch (param.transfermode)
            {
                case TransferMode.PCIe:
                    handler = AbortPCIeReadingHandler;
                    break;
                case TransferMode.USB3_0:
                    handler = AbortUSBReadingHandler;
                    break;
                default:
                    handler = AbortEthernetReadingHandler;
                    break;
            }
            // A static event with no subscribers is null, so the copy taken above is checked
            // before it is raised.
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void Transfer_TransferedData(object sender, TransferdDataEventArgs e)
        {
            // ProgressBar.Value throws if the value is outside Minimum..Maximum (0 to 100 by
            // default), so progressValue must stay within that range.
            progressBar.Value = e.progressValue;
            labelProgress.Text = e.progressLabel + " %";
        }

        private void StreamingDemo_FormClosed(object sender, FormClosedEventArgs e)
        {
            pcie.Close();
            usb.Close();
            // sa is null if Instrument Setting was never clicked, so it is disposed only when a
            // session exists.
            if (sa != null)
            {
                sa.Dispose();
            }
        }
    }
}
