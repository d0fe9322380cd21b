/*
 * Fills a WB_MULTICONTROL array three entries past the noise-table start and writes the sheet with
 * a fixed capture time. It then reloads the sheet as XML and looks up Attribute elements by Name.
 * The value helper returns null for an absent name and throws if a name repeats.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Rendalor.IO;
using Xunit;

namespace Rendalor.Tests
{
    /// <summary>
    /// The capture settings sheet that Data.WriteDgzXmlDoc writes from a WB_MULTICONTROL array.
    /// </summary>
    public class SettingsSheetTests
    {
        [Fact]
        public void WritesEachSettingAsTheSheetFormatAsksAndTheNoiseTableToTheEndOfTheArray()
        {
            // The array length sets the noise table. Three entries past its start yield AdcNoise 1
            // to 3, numbered from one, so index start + 2 is AdcNoise 3.
            WB_MULTICONTROL[] values = new WB_MULTICONTROL[(int)addr_option.ADDR_WB_NOISETABLE_START + 3];
            values[(int)addr_option.ADDR_WB_FILEVERSION].qwValue = 123;
            values[(int)addr_option.ADDR_WB_EXT_TRIGSOURCE].qwValue = 1;
            values[(int)addr_option.ADDR_WB_TRIGPOS].qwValue = 0x8000000000000096;
            values[(int)addr_option.ADDR_WB_EXT_gREFADJ].qwValue = 0;
            // Band and bias get nonzero values, yet the sheet is expected to carry no
            // external-mixer attributes at all.
            values[(int)addr_option.ADDR_WB_EXTMIXERBAND].qwValue = 13;
            values[(int)addr_option.ADDR_WB_EXTMIXERBIAS].qwValue = 5;
            values[(int)addr_option.ADDR_WB_NOISETABLE_START + 2].qwValue = 42;
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string file = Path.Combine(dir, "Dgz_x.xml");

            // The date 5 March 2024 must print day first as 05/03/2024. FileName must take the
            // sheet's name with .dgz in place of .xml.
            new Data().WriteDgzXmlDoc(file, values, new DateTime(2024, 3, 5, 14, 7, 9));

            XDocument sheet = XDocument.Load(file);
            Func<string, string> value = name => sheet.Descendants("Attribute")
                .Where(a => (string)a.Attribute("Name") == name).Select(a => (string)a.Attribute("Value")).SingleOrDefault();
            Assert.Equal("1.2.3", value("FileVersion"));
            Assert.Equal("Wide IF Video", value("TriggerSource"));
            Assert.Equal("-1.50", value("TriggerPosition"));
            Assert.Equal("***", value("IQReference0dBm"));
            Assert.Null(value("ExternalMixerBand"));
            Assert.Null(value("ExternalMixerBias"));
            Assert.Null(value("ExternalMixerLoss"));
            Assert.Equal("05/03/2024", value("CaptureDate"));
            Assert.Equal("Dgz_x.dgz", value("FileName"));
            Assert.Equal(new[] { "AdcNoise 1", "AdcNoise 2", "AdcNoise 3" },
                sheet.Descendants("AdcNoiseCalInfo").Elements().Select(a => (string)a.Attribute("Name")).Where(n => n.StartsWith("AdcNoise")));
            Assert.Equal("42", value("AdcNoise 3"));
        }
    }
}
