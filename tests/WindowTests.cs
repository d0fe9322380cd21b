/*
 * Drives the StreamingDemo window through its named controls, as a user would, and checks what it
 * logs to its message list, shows on its labels and writes to disk. The two helpers find a control
 * by name anywhere in the form's control tree and read the newest message row. One test checks
 * that each public Param field has exactly one input and that starting in Ethernet mode before the
 * instrument setting is done logs an error. Another sets resources through the VISA_RESOURCES
 * environment variable for search_resource. The last runs saved transfers against a TestInstrument
 * and aborts one of them partway.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Demo;
using Xunit;

namespace Rendalor.Tests
{
    /// <summary>
    /// The main window, run under Xvfb.
    /// </summary>
    public class WindowTests
    {
        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searching child controls too means nested controls are found, and Single throws
            // unless exactly one control has the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static ListViewItem LastMessage(Form form)
        {
            ListView list = Find<ListView>(form, "listViewMessage");
            // The newest message is the last row; this throws if the list is empty.
            return list.Items[list.Items.Count - 1];
        }

        [Fact]
        public void OpensWithAnInputForEveryParamFieldAndLogsEthernetStartWithoutSettingAsError()
        {
            using (StreamingDemo form = new StreamingDemo())
            {
                form.Show();
                // Only direct children of the two group boxes count as inputs, so an input placed
                // anywhere else fails the check below.
                Control[] inputs = form.Controls.Find("groupBoxInstrument", false).Concat(form.Controls.Find("groupBoxTransfer", false))
                    .SelectMany(g => g.Controls.Cast<Control>())
                    .Where(c => c is TextBoxBase || c is ComboBox || c is NumericUpDown || c is CheckBox).ToArray();
                foreach (var field in typeof(Param).GetFields())
                {
                    // Matching drops underscores and ignores case, so a field named Data_Size
                    // would match numericUpDownDataSize.
                    Assert.Single(inputs, c => c.Name.EndsWith(field.Name.Replace("_", ""), StringComparison.OrdinalIgnoreCase));
                }

                // Casting the enum to an index relies on the combo box listing its items in enum
                // order.
                Find<ComboBox>(form, "comboBoxTransferMode").SelectedIndex = (int)TransferMode.VISA_Ethernet;
                Find<Button>(form, "buttonStart").PerformClick();

                ListViewItem last = LastMessage(form);
                Assert.Equal("Error", last.Text);
                Assert.EndsWith("It is necessary to set 'Instrument Setting' first.", last.SubItems[1].Text);
            }
        }

        [Fact]
        public void SearchListsTheConfiguredResources()
        {
            string[] resources = { "TCPIP0::127.0.0.1::5025::SOCKET", "TCPIP0::127.0.0.1::5026::SOCKET" };
            // The resources are joined with semicolons into one environment variable value.
            Environment.SetEnvironmentVariable("VISA_RESOURCES", string.Join(";", resources));
            try
            {
                ComboBox box = new ComboBox();
                // The stale entry makes the equality check below prove that the list is replaced,
                // not appended to.
                box.Items.Add("old");
                Assert.True(RemoteComm.search_resource(box));
                Assert.Equal(resources, box.Items.Cast<string>());
            }
            finally
            {
                // Clearing the variable in finally keeps it from reaching other tests, even when
                // an assertion fails.
                Environment.SetEnvironmentVariable("VISA_RESOURCES", null);
            }
        }

        [Fact]
        public void AbortStopsAVisaTransferAfterTheCurrentBlockOnlyAndAModeThatDiffersFromTheResourceIsOnlyWarned()
        {
            // A random folder under the temp path keeps the output file apart from other runs.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            using (StreamingDemo form = new StreamingDemo())
            {
                form.Show();
                Find<ComboBox>(form, "comboBoxResource").Text = TestInstrument.Start();
                Find<Button>(form, "buttonInstrumentSetting").PerformClick();
                Assert.Equal("Information", LastMessage(form).Text);

                // USB mode does not match the TCPIP socket resource, which is why a warning and
                // not an error is expected below.
                Find<ComboBox>(form, "comboBoxTransferMode").SelectedIndex = (int)TransferMode.VISA_USB2_0;
                Find<NumericUpDown>(form, "numericUpDownDataSize").Value = 4;
                Find<NumericUpDown>(form, "numericUpDownBufferSize").Value = 1;
                Find<CheckBox>(form, "checkBoxSaveData").Checked = true;
                Find<TextBox>(form, "textBoxPath").Text = dir;
                Find<TextBox>(form, "textBoxFileName").Text = "iq.dgz";
                Label progress = Find<Label>(form, "labelProgress");
                Button abort = Find<Button>(form, "buttonAbort");
                // The handler runs on every progress change and clicks Abort only when the label
                // reads exactly 25 %.
                EventHandler abortAt25 = (s, e) => { if (progress.Text == "25 %") abort.PerformClick(); };
                progress.TextChanged += abortAt25;
                Find<Button>(form, "buttonStart").PerformClick();

                ListViewItem last = LastMessage(form);
                Assert.Equal("Warning", last.Text);
                Assert.Equal("[Read Warning]: 'Transfer Mode' input is incorrect.", last.SubItems[1].Text);
                // 4 MB in 1 MB blocks: aborted during the first, the transfer ends after the second.
                Assert.Equal("100 %", progress.Text);
                // Two blocks of 1048576 bytes each, which is 2 MB.
                Assert.Equal(2 * 1048576, new FileInfo(Path.Combine(dir, "iq.dgz")).Length);
                Assert.EndsWith(" MB/s", Find<Label>(form, "labelSpeed").Text);

                // An Abort while nothing runs leaves the next run whole.
                progress.TextChanged -= abortAt25;
                abort.PerformClick();
                Find<Button>(form, "buttonStart").PerformClick();
                // 6 MB is the 2 MB already in the file plus all four 1 MB blocks of the new run.
                Assert.Equal(6 * 1048576, new FileInfo(Path.Combine(dir, "iq.dgz")).Length);
            }
        }
    }
}
