using System;
using System.Windows.Forms;

namespace Demo
{
    /// <summary>
    /// Class for the remote command sequence of 'Spectrum analyer' mode 
    /// </summary>
    public class RemoteSequence
    {
        /// <summary>
        /// Preamp option numbers, tried in order; the first one reported as present enables the
        /// preamp command.
        /// </summary>
        private static string[] preampopt = new string[] { "008", "108", "068", "168" };

        /// <summary>
        /// Parameter for this measurement
        /// </summary>
        private Param setting;
        /// <summary>
        ///  Handle for Remote Comm.
        /// </summary>
        private IRemoteComm sa;

        public EventHandler ResetPreAmpHandler;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sa">Remote Comm.</param>
        /// <param name="setting">Parameters for this measurement</param>
        public RemoteSequence(IRemoteComm sa, Param setting)
        {
            this.sa = sa;
            this.setting = setting;
        }

        /// <summary>
        /// Send remote commands to set Spectrum analyzer mode
        /// </summary>
        public bool Start()
        {
            //preamp detecting ----------
            bool ret = false;

            // Detection runs before the application loads because DetectOption switches the
            // instrument to CONFIG.
            foreach (string preamptype in preampopt)
            {
                if (DetectOption(preamptype) == true)
                {
                    ret = true;
                    break;
                }
            }
            
            //Load 'Spectrum Analyzer' application
            if (LoadApplication("sigana") == false)
                return false;

            //send remote command -------------
            string[] cmd = 
            {
                "*cls",
                "init:mode:sing",
                "trac:mode none",
                //Span setting (instrument will stop if special frequency span is set.)
                "freq:span " + setting.span.Replace(" ", ""), //remove blank space
                "freq:cent " + setting.frequency + setting.freq_unit,
                //Preamp
                "pow:gain " + setting.preamp,
                //Attenuator
                "pow:att " + setting.att,
                "swe:time " + setting.capturetime + setting.capturetime_unit,
                "*opc?",
                "init",
                "*opc?",
                //USB3.0 / PCIe data format setting
                //In order to acquire high speed IQ waveform data, ASCii return data will not be supported any more. 
                //From MS2690A/MS2691A/MS2692A firmware ver. 2.00, 32-bit float i.e. 'FORMat REAL,32' is only accepted.
                //Byte order is also only accepted as 'SWAPped'.
                "FORM REAL,32",
                "FORM:BORD SWAP",
                "*opc?"
            };

            for (int i = 0; i < cmd.Length; i++)
            {
                string cstr = cmd[i];

                // Each query passes the previous command as context, so a query must never be the
                // first entry in the list.
                if (cstr.Contains("?") == true) //Query command
                {
                    if (sa.Query(cstr, cmd[i - 1]) == "error")
                        return false;
                }
                else //Send command
                {
                    if (cstr.Contains("pow:gain"))
                    {
                        // With no preamp option, pow:gain is never sent, and an ON request also
                        // resets the GUI setting.
                        if (ret == false)
                        {
                            if (cstr.ToLower() == "pow:gain on")
                            {
                                MessageBox.Show("No PreAmp Option.", "Can not enable preamp function");
                                ResetPreampSetting();
                                Application.DoEvents();
                            }
                        }
                        else
                        {
                            sa.Send(cstr);
                        }
                    }
                    else
                    {
                        sa.Send(cstr);
                    }
                }

                //Check for command errors
                if (CheckCommand(cstr, cstr) == false)
                    return false;
            }

            return true;
        }

        private void ResetPreampSetting()
        {
            if (ResetPreAmpHandler != null)
                ResetPreAmpHandler(this, null);
        }

        private bool CheckCommand(string cmd, string precmd)
        {
            //check command
            string strbufreceive = sa.Query("syst:err?", precmd);
            // A failed query has set the error message already.
            if (strbufreceive == "error")
                return false;
            // The error code is the field before the first comma, and 0 means no error; a
            // non-numeric reply makes Convert throw.
            if (Convert.ToInt32(strbufreceive.Split(',')[0]) != 0)
            {
                StreamingDemo.ErrorMsg = "[Remote Command]: '" + cmd + "' failed.";

                return false;
            }

            return true;
        }

        private bool DetectOption(string optionNo)
        {
            sa.Send("INST CONFIG");
            string inst = sa.Query("INST?", "INST CONFIG");
            if (inst.ToLower() != "config")
                return false;

            string optioninfo = sa.Query("SYST:HARD:OPT:CAT?", "INST?");

            string[] parsedOption = optioninfo.Split(',');
            // The catalog alternates option number and state, so each name is read together with
            // the next field.
            for (int i = 0; i < (parsedOption.Length - 1); i++)
            {
                if (parsedOption[i].ToLower() == optionNo.ToLower() && parsedOption[i + 1].ToLower() == "ON".ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Load application
        /// </summary>
        private bool LoadApplication(string appname)
        {
            sa.Send("syst:lang scpi");

            //Select and check the instument
            sa.Send("inst " + appname);
            // An error reply here means the instrument is in local mode.
            if (sa.Query("*opc?", "inst " + appname) == "error")
                return false; //Because the instrument is set to local

            string ret = sa.Query("inst?", "null");

            //no application (no return from api)
            if (ret == "error")
                return false;

            //if instrument is not set to target app, load application and set it to target app.
            if (ret.ToLower() != appname.ToLower())
            {
                // The application can only be loaded from CONFIG; it is then selected and checked
                // again.
                sa.Send("inst config");
                sa.Send("syst:appl:load " + appname);
                if (sa.Query("*opc?", "syst:appl:load " + appname) == "error")
                    return false;
                sa.Send("inst " + appname);

                if (sa.Query("*opc?", "inst " + appname) == "error")
                    return false;
                else
                {
                    ret = sa.Query("inst?", "null");
                    if (ret == "error")
                        return false;

                    if (ret.ToLower() != appname.ToLower())
                    {
                        StreamingDemo.ErrorMsg = "[LoadApplication Error]: Loading" + appname + " failed.";
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
