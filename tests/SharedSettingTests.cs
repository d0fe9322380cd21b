/*
 * Checks that an update hands subscribers the very Param passed in and keeps it as Setting. With
 * no subscriber, an update leaves Setting as it was: null on a new object, or the earlier Param
 * after one.
 */
using Rendalor.IO.Demo;
using Xunit;

namespace Rendalor.Tests
{
    /// <summary>
    /// Rendalor.IO.Demo's shared-setting object.
    /// </summary>
    public class SharedSettingTests
    {
        [Fact]
        public void UpdateRaisesTheEventWithTheSameParamAndKeepsIt()
        {
            DataShareObjeclpc share = new DataShareObjeclpc();
            Param setting = new Param { frequency = "1500", freq_unit = FreqUnit.MHz, span = "20MHz" };
            Param received = null;
            share.OnSettingParamEventHandler += e => received = e.Setting;

            share.UpdateSettingParameter(setting);

            Assert.Same(setting, received);
            Assert.Same(setting, share.Setting);
        }

        [Fact]
        public void UpdateLeavesSettingUnchangedWhenNobodyIsSubscribed()
        {
            DataShareObjeclpc share = new DataShareObjeclpc();
            share.UpdateSettingParameter(new Param());
            Assert.Null(share.Setting);

            Param first = new Param();
            // The handler is kept in a variable so that -= removes the same delegate. Once it is
            // gone, the next update must not replace first.
            DataShareObjeclpc.UpdateSettingEventHandler handler = e => { };
            share.OnSettingParamEventHandler += handler;
            share.UpdateSettingParameter(first);
            share.OnSettingParamEventHandler -= handler;
            share.UpdateSettingParameter(new Param());
            Assert.Same(first, share.Setting);
        }
    }
}
