/*
 * Writes an indented UTF-8 XML file that describes one capture, built from a WB_MULTICONTROL array
 * indexed by addr_option and a timestamp. WriteXmlDoc opens the file and hands it to
 * WriteSaXmlDoc, which emits a SignalAnalyzerProject root holding three sections: ProjectDefine,
 * Params and AdcNoiseCalInfo. Each entry is one Attribute element with a Name and a Value. The
 * static xmlobject table pairs each attribute name with its array slot and drives both loops that
 * fill Params and AdcNoiseCalInfo. Raw qwValue numbers become text either through the private
 * enums, whose member names are reshaped into labels, or through ParseUInt64ToString, which scales
 * sign-and-magnitude values to a fixed number of decimals.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

namespace Rendalor.IO
{
    /// <summary>
    /// Holds no instance state; the only data shared between calls is the static xmlobject table.
    /// </summary>
    internal class xmldoc
    {
        public xmldoc()
        {
        }

        /// <summary>
        /// Always returns true. The XmlTextWriter constructor creates the file or truncates an
        /// existing one, and any exception from opening or writing reaches the caller. The xml
        /// array must be long enough for every slot that xmlobject names up to ADDR_WB_ALPHA, or
        /// indexing throws.
        /// </summary>
        public bool WriteXmlDoc(string file, WB_MULTICONTROL[] xml, DateTime time)
        {
            XmlTextWriter writer = new XmlTextWriter(file, System.Text.Encoding.UTF8);
            if (writer != null)
            {
                // The output is nested with one tab per level.
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 1;
                writer.IndentChar = '\t';
                writer.WriteStartDocument();
                writer.WriteComment("Boot Loader Service XML Parameter");
                // The writer must stay backed by a FileStream, because the Params section reads
                // the output file's name back from BaseStream.
                WriteSaXmlDoc(writer, xml, time);
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
            return true;
        }

        /// <summary>
        /// ProjectDefine is written before Params and AdcNoiseCalInfo, and all three are children
        /// of the single root element closed at the end.
        /// </summary>
        private void WriteSaXmlDoc(XmlTextWriter writer, WB_MULTICONTROL[] xmlinfo, DateTime d)
        {
            writer.WriteStartElement("SignalAnalyzerProject");
            WriteSaXmlDocProjectDefine(writer, xmlinfo);
            WriteSaXmlDocApplicationParameter(writer, xmlinfo, d);
            writer.WriteEndElement();
        }

        /// <summary>
        /// FileVersion is the decimal digits of slot 0 joined by dots. For example, qwValue 123
        /// gives "1.2.3", and 7 gives just "7".
        /// </summary>
        private void WriteSaXmlDocProjectDefine(XmlTextWriter writer, WB_MULTICONTROL[] xmlinfo)
        {
            writer.WriteStartElement("ProjectDefine");
            WriteSaXmlDocAttributeElement(writer, "Type", "Service");
            WriteSaXmlDocAttributeElement(writer, "Name", "Digitizer");
            string v = xmlinfo[0].qwValue.ToString();
            string str = String.Empty;
            // The loop stops one short of the last digit, so no trailing dot is written; the last
            // digit is appended after it.
            for (int i = 0; i < v.Length - 1; i++)
            {
                str += (v.ElementAt(i) + ".");
            }

            str += (v.ElementAt(v.Length - 1));
            WriteSaXmlDocAttributeElement(writer, "FileVersion", str);
            writer.WriteEndElement();
        }

        private void WriteSaXmlDocApplicationParameter(XmlTextWriter writer, WB_MULTICONTROL[] xmlinfo, DateTime d)
        {
            writer.WriteStartElement("Params");
            string v;
            // Both the date and the time use slashes as separators, zero-padded as dd/MM/yyyy and
            // HH/mm/ss with a 24-hour hour.
            v = d.Day.ToString("00") + "/" + d.Month.ToString("00") + "/" + d.Year.ToString("0000");
            WriteSaXmlDocAttributeElement(writer, "CaptureDate", v);
            v = d.Hour.ToString("00") + "/" + d.Minute.ToString("00") + "/" + d.Second.ToString("00");
            WriteSaXmlDocAttributeElement(writer, "CaptureTime", v);
            // The cast throws InvalidCastException if the writer is not on a file. GetFileName
            // keeps only the last path segment.
            v = System.IO.Path.GetFileName(((System.IO.FileStream)writer.BaseStream).Name);
            // Drops the last four characters and appends .dgz, so "capture.xml" becomes
            // "capture.dgz". A name shorter than four characters makes Substring throw
            // ArgumentOutOfRangeException.
            v = v.Substring(0, v.Length - 4) + ".dgz";
            WriteSaXmlDocAttributeElement(writer, "FileName", v);

            // Set only when the ExternalMixerBand entry holds a band other than ExtMixer_OFF. It
            // must be set before the bias and loss entries are reached, which holds because
            // xmlobject lists them after the band.
            bool extmixer_IsOn = false;
            foreach (string str in xmlobject.Keys)
            {
                int id = xmlobject[str];
                // The first key above ADDR_WB_MAXOPTION ends this pass; those keys belong to
                // AdcNoiseCalInfo. FileVersion (slot 0) falls outside the range below, so it is
                // skipped here because ProjectDefine already wrote it.
                if (id > (int)addr_option.ADDR_WB_MAXOPTION)
                {
                    break;
                }
                else if (id >= (int)addr_option.ADDR_WB_FILEFORMAT &&
                    id <= (int)addr_option.ADDR_WB_MAXOPTION)
                {
                    // Slots that hold codes become enum member names, while numeric slots go
                    // through ParseUInt64ToString with a divisor chosen per slot.
                    switch (id)
                    {
                        //pair of enum
                        case (int)addr_option.ADDR_WB_FILEFORMAT:
                        case (int)addr_option.ADDR_WB_DETAIL:
                        case (int)addr_option.ADDR_WB_IF_BANDPATH:
                        case (int)addr_option.ADDR_WB_IQREVERSE:
                        case (int)addr_option.ADDR_WB_EXT_TRIG:
                        case (int)addr_option.ADDR_WB_EXT_TRIGSOURCE:
                        case (int)addr_option.ADDR_WB_EXT_REFDISP:
                        case (int)addr_option.ADDR_WB_EXT_TERMINAL:
                        case (int)addr_option.ADDR_WB_EXT_TRIGSLOP:
                        case (int)addr_option.ADDR_WB_EXTMIXERBAND:
                        case (int)addr_option.ADDR_WB_DIG_MWPRESELECTOR:

                            // The value is truncated to int before the cast. A number with no
                            // matching member prints as its digits, since Enum.ToString falls back
                            // to the numeric value.
                            if (id == (int)addr_option.ADDR_WB_FILEFORMAT)
                            {
                                v = ((DIG_DATAFORMAT)(int)xmlinfo[id].qwValue).ToString();
                            }
                            if (id == (int)addr_option.ADDR_WB_DETAIL)
                            {
                                v = ((DIG_DATA_STATUS)(int)xmlinfo[id].qwValue).ToString();
                            }
                            if (id == (int)addr_option.ADDR_WB_IF_BANDPATH)
                            {
                                v = ((DIG_PreselectorBandMode)(int)xmlinfo[id].qwValue).ToString();
                            }
                            if (id == (int)addr_option.ADDR_WB_IQREVERSE)
                            {
                                v = ((DIG_IQReverse)(int)xmlinfo[id].qwValue).ToString();
                            }
                            if (id == (int)addr_option.ADDR_WB_EXT_TRIG)
                            {
                                v = ((DIG_TRIG_SW)(int)xmlinfo[id].qwValue).ToString();
                            }
                            if (id == (int)addr_option.ADDR_WB_EXT_TRIGSOURCE)
                            {
                                // Underscores become spaces, so External_1 is written as "External
                                // 1".
                                v = ((DIG_TRIG_SOURCE)(int)xmlinfo[id].qwValue).ToString().Replace("_", " ");
                            }
                            if (id == (int)addr_option.ADDR_WB_EXT_REFDISP)
                            {
                                // "dot" becomes a period and "_" becomes a space, so
                                // RefdotInt_Unlock is written as "Ref.Int Unlock".
                                v = ((DIG_Ext_RefDisp)(int)xmlinfo[id].qwValue).ToString().Replace("dot", ".").Replace("_", " ");
                            }
                            if (id == (int)addr_option.ADDR_WB_EXT_TERMINAL)
                            {
                                v = ((DIG_Terminal)(int)xmlinfo[id].qwValue).ToString().Replace("_", " ");
                            }
                            if (id == (int)addr_option.ADDR_WB_EXT_TRIGSLOP)
                            {
                                v = ((DIG_TRIG_Slop)(int)xmlinfo[id].qwValue).ToString();
                            }
                            if (id == (int)addr_option.ADDR_WB_EXTMIXERBAND)
                            {
                                // When the mixer is off, continue moves to the next key without
                                // writing a band attribute, and extmixer_IsOn stays false.
                                if ((int)xmlinfo[id].qwValue == (int)DIG_ExtMixerBand.ExtMixer_OFF)
                                {
                                    continue;
                                }
                                else
                                {
                                    extmixer_IsOn = true;
                                    // For example, Band_Aplus is written as "Band A+".
                                    v = ((DIG_ExtMixerBand)(int)xmlinfo[id].qwValue).ToString().Replace("_", " ").Replace("plus", "+");
                                }
                            }
                            if (id == (int)addr_option.ADDR_WB_DIG_MWPRESELECTOR)
                            {
                                // Zero means ON in DIG_OnOff, so a raw 0 prints ON and a raw 1
                                // prints OFF.
                                v = ((DIG_OnOff)(int)xmlinfo[id].qwValue).ToString();
                            }
                            // v carries over from earlier keys, so every case label listed above
                            // must have a branch that sets it before this write.
                            WriteSaXmlDocAttributeElement(writer, str, v);
                            break;
                        case (int)addr_option.ADDR_WB_SAMECNT:
                        case (int)addr_option.ADDR_WB_TRIGPOS:
                        case (int)addr_option.ADDR_WB_CENTER:
                        case (int)addr_option.ADDR_WB_SPAN:
                        case (int)addr_option.ADDR_WB_SAMPLINGCLOCK:
                        case (int)addr_option.ADDR_WB_REFLEVEL:
                        case (int)addr_option.ADDR_WB_ATTENUATOR:
                        case (int)addr_option.ADDR_WB_INTGAIN:
                        case (int)addr_option.ADDR_WB_PREAMP:
                        case (int)addr_option.ADDR_WB_TRIG_LEVEL:
                        case (int)addr_option.ADDR_WB_EXT_TRIGDELAY:
                        case (int)addr_option.ADDR_WB_EXT_gREFADJ:
                        case (int)addr_option.ADDR_WB_CORRECTIONFACTOR:
                        case (int)addr_option.ADDR_WB_OSCREFPOS:
                        case (int)addr_option.ADDR_WB_EXTMIXERBIAS:
                        case (int)addr_option.ADDR_WB_EXTMIXERLOSS:

                            // The divisor fixes the number of decimals. With 1 and IsFloat false
                            // the raw integer is printed; with 100, qwValue 1234 is written as
                            // 12.34.
                            if (id == (int)addr_option.ADDR_WB_SAMECNT)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, false, 1);
                            }
                            if (id == (int)addr_option.ADDR_WB_TRIGPOS)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 100);
                            }
                            if (id == (int)addr_option.ADDR_WB_CENTER)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, false, 1);
                            }
                            if (id == (int)addr_option.ADDR_WB_SPAN)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 100);
                            }
                            if (id == (int)addr_option.ADDR_WB_SAMPLINGCLOCK)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 100);
                            }
                            if (id == (int)addr_option.ADDR_WB_REFLEVEL)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 100);
                            }
                            if (id == (int)addr_option.ADDR_WB_ATTENUATOR)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, false, 1);
                            }
                            if (id == (int)addr_option.ADDR_WB_INTGAIN)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 10);
                            }
                            if (id == (int)addr_option.ADDR_WB_PREAMP)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 10);
                            }
                            if (id == (int)addr_option.ADDR_WB_TRIG_LEVEL)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 10);
                            }
                            if (id == (int)addr_option.ADDR_WB_EXT_TRIGDELAY)
                            {
                                // A divisor of 1e14 prints the delay with 14 decimal places.
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 1e14);
                            }
                            if (id == (int)addr_option.ADDR_WB_EXT_gREFADJ)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, false, 1);
                                // A zero reference adjustment is written as *** instead of 0.
                                if (v == "0")
                                {
                                    v = "***";
                                }
                            }
                            if (id == (int)addr_option.ADDR_WB_CORRECTIONFACTOR)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 1000);
                            }
                            if (id == (int)addr_option.ADDR_WB_OSCREFPOS)
                            {
                                v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 100);
                            }
                            // Bias and loss are written only after a band other than OFF has set
                            // the flag; otherwise continue skips them, so the file has no bias or
                            // loss attribute.
                            if (extmixer_IsOn)
                            {
                                if (id == (int)addr_option.ADDR_WB_EXTMIXERBIAS)
                                {
                                    v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 10);
                                }
                                if (id == (int)addr_option.ADDR_WB_EXTMIXERLOSS)
                                {
                                    v = ParseUInt64ToString(xmlinfo[id].qwValue, true, 100);
                                }
                            }
                            else if (id == (int)addr_option.ADDR_WB_EXTMIXERBIAS ||
                                id == (int)addr_option.ADDR_WB_EXTMIXERLOSS)
                            {
                                continue;
                            }
                            WriteSaXmlDocAttributeElement(writer, str, v);
                            break;
                        default:
                            continue;
                    }
                }
            }
            // Closes Params; AdcNoiseCalInfo follows as its sibling under the root.
            writer.WriteEndElement();

            writer.WriteStartElement("AdcNoiseCalInfo");
            // A second pass over the same table that takes only the slots above ADDR_WB_MAXOPTION.
            foreach (string str in xmlobject.Keys)
            {
                int id = xmlobject[str];
                if (id <= (int)addr_option.ADDR_WB_MAXOPTION)
                {
                    continue;
                }
                switch (id)
                {
                    case (int)addr_option.ADDR_WB_STEPFREQ:
                    case (int)addr_option.ADDR_WB_POINT:
                    case (int)addr_option.ADDR_WB_ALPHA:

                        // Step frequency, point count and alpha are written as plain unsigned
                        // integers with no scaling.
                        v = ParseUInt64ToString(xmlinfo[id].qwValue, false, 1);
                        WriteSaXmlDocAttributeElement(writer, str, v);
                        break;

                    case (int)addr_option.ADDR_WB_NOISETABLE_START:

                        string an = string.Empty;
                        // Expands from slot 31 to the end of the array, so the number of AdcNoise
                        // attributes follows xml.Length, and an array of 31 or fewer elements
                        // writes none. Names count from i minus ADDR_WB_ALPHA, so slot 31 is
                        // "AdcNoise 1" and slot 32 is "AdcNoise 2".
                        for (int i = id; i < xmlinfo.Length; ++i)
                        {
                            an = str + " " + (i - (int)addr_option.ADDR_WB_ALPHA).ToString();
                            v = ParseUInt64ToString(xmlinfo[i].qwValue, false, 1);
                            WriteSaXmlDocAttributeElement(writer, an, v);
                        }
                        break;
                    default:
                        continue;
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// With IsFloat set, the top bit is a sign and the low 63 bits a magnitude divided by
        /// digit, not two's complement. For example, 0x8000000000000064 with digit 100 gives
        /// "-1.00". Without IsFloat, the raw unsigned value is printed and digit is ignored.
        /// </summary>
        private string ParseUInt64ToString(UInt64 value, bool IsFloat, double digit)
        {
            if (IsFloat == true)
            {
                UInt64 flag = value & 0x8000000000000000;
                // Dividing by a double converts the magnitude to double first, so magnitudes above
                // 2^53 lose low-order digits.
                double b = (value & 0x7FFFFFFFFFFFFFFF) / digit;
                if (flag != 0)
                {
                    b *= -1.0;
                }
                // The decimal count is the digit count of digit minus one: 10 gives one place, 100
                // two, 1000 three. The decimal separator follows the current culture.
                int num = digit.ToString("0").Length - 1;

                string format = "0.";
                for (int i = 0; i < num; i++)
                {
                    format = format + "0";
                }
                return b.ToString(format);
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Each parameter becomes one empty Attribute element, and the writer escapes the name and
        /// value text.
        /// </summary>
        private void WriteSaXmlDocAttributeElement(XmlTextWriter writer, string name, string value)
        {
            writer.WriteStartElement("Attribute");
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("Value", value);
            writer.WriteEndElement();
        }
        /// <summary>
        /// The private enums below turn raw slot values into labels. Member order fixes the number
        /// each name stands for, so reordering members changes the written text.
        /// </summary>
        private enum DIG_DATAFORMAT
        {
            Int8 = 0,
            Int16,
            Int32,
            Float,
        }

        private enum DIG_DATA_STATUS
        {
            Normal = 0,
            OverLoad,
        }

        private enum DIG_PreselectorBandMode
        {
            Normal = 0,
            Suprious,
        }

        private enum DIG_IQReverse
        {
            Normal = 0,
        }

        private enum DIG_TRIG_SW
        {
            Triggered = 0,
            FreeRun,
        }

        private enum DIG_TRIG_SOURCE
        {
            Video = 0,
            Wide_IF_Video,
            External_1,
            External_2,
            Frame,
            SG_Marker,
            BBIF,
            BBU
        }

        private enum DIG_Ext_RefDisp
        {
            RefdotInt = 0,
            RefdotExt,
            RefdotInt_Unlock,
            RefdotExt_Unlock,
            RefdotInt_Lock,
            RefdotExt_Lock
        }

        private enum DIG_Terminal
        {
            DigRF_3G = 0,
            Analog_IQ,
            RF
        }

        private enum DIG_TRIG_Slop
        {
            Rise = 0,
            Fall
        }

        /// <summary>
        /// ExtMixer_OFF is 13, the value that drops the band, bias and loss attributes from Params.
        /// </summary>
        private enum DIG_ExtMixerBand
        {
            Band_Aplus = 0,
            Band_Qplus,
            Band_Uplus,
            Band_Vplus,
            Band_Eplus,
            Band_Wplus,
            Band_Fplus,
            Band_Dplus,
            Band_Gplus,
            Band_Yplus,
            Band_Jplus,
            Band_VHP,
            Band_EHP,
            ExtMixer_OFF
        }

        private enum DIG_OnOff
        {
            ON = 0,
            OFF
        }

        /// <summary>
        /// Pairs each attribute name written to the file with its array slot. The keys become the
        /// Name attribute text verbatim, so editing a key changes the output. Both loops in
        /// WriteSaXmlDocApplicationParameter enumerate these entries and expect their slots to rise
        /// in the order listed.
        /// </summary>
        private static Dictionary<string, int> xmlobject = new Dictionary<string, int>
        {
            {"FileVersion", (int)addr_option.ADDR_WB_FILEVERSION },
            {"Format",      (int)addr_option.ADDR_WB_FILEFORMAT },
            {"CaptureSample", (int)addr_option.ADDR_WB_SAMECNT},
            {"Condition", (int)addr_option.ADDR_WB_DETAIL},
            {"TriggerPosition", (int)addr_option.ADDR_WB_TRIGPOS},
            {"CenterFrequency", (int)addr_option.ADDR_WB_CENTER},
            {"SpanFrequency", (int)addr_option.ADDR_WB_SPAN},
            {"SamplingClock", (int)addr_option.ADDR_WB_SAMPLINGCLOCK},
            {"PreselectorBandMode", (int)addr_option.ADDR_WB_IF_BANDPATH},
            {"ReferenceLevel", (int)addr_option.ADDR_WB_REFLEVEL},
            {"AttenuatorLevel", (int)addr_option.ADDR_WB_ATTENUATOR},
            {"InternalGain", (int)addr_option.ADDR_WB_INTGAIN},
            {"PreAmp", (int)addr_option.ADDR_WB_PREAMP},
            {"IQReverse", (int)addr_option.ADDR_WB_IQREVERSE},
            {"TriggerSwitch", (int)addr_option.ADDR_WB_EXT_TRIG},
            {"TriggerSource", (int)addr_option.ADDR_WB_EXT_TRIGSOURCE},
            {"TriggerLevel", (int)addr_option.ADDR_WB_TRIG_LEVEL},
            {"TriggerDelay", (int)addr_option.ADDR_WB_EXT_TRIGDELAY},
            {"IQReference0dBm", (int)addr_option.ADDR_WB_EXT_gREFADJ},
            {"ExtrenalReferenceDisp", (int)addr_option.ADDR_WB_EXT_REFDISP},
            {"CorrectionFactor", (int)addr_option.ADDR_WB_CORRECTIONFACTOR},
            {"Terminal", (int)addr_option.ADDR_WB_EXT_TERMINAL},
            {"ReferencePosition", (int)addr_option.ADDR_WB_OSCREFPOS},
            {"TriggerSlope", (int)addr_option.ADDR_WB_EXT_TRIGSLOP},
            {"ExternalMixerBand", (int)addr_option.ADDR_WB_EXTMIXERBAND},
            {"ExternalMixerBias", (int)addr_option.ADDR_WB_EXTMIXERBIAS},
            {"ExternalMixerLoss", (int)addr_option.ADDR_WB_EXTMIXERLOSS},
            {"MicroWavePreselectorBypass", (int)addr_option.ADDR_WB_DIG_MWPRESELECTOR},

            {"PointNumber", (int)addr_option.ADDR_WB_POINT},
            {"StepFrequency", (int)addr_option.ADDR_WB_STEPFREQ},
            {"AlphaValue", (int)addr_option.ADDR_WB_ALPHA},
            {"AdcNoise", (int)addr_option.ADDR_WB_NOISETABLE_START},
         };
    }
}
