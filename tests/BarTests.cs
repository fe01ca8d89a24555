/*
 * Checks that Bar.CheckWindowsVersion, run on the UI thread while AppHost reports the Starter
 * edition, disables the rotation item and enables and masks the keyboard item instead.
 */
using TabletMain;
using Xunit;

namespace TabletTests
{
    public class BarTests
    {
        [Fact]
        public void StarterEditionSwapsRotationForKeyboard()
        {
            Bar bar;
            using (AppHost host = AppHost.Start())
            {
                bar = host.Bar;
                AppHost.SetEdition("Starter");
                try
                {
                    host.Ui(() => bar.CheckWindowsVersion());
                }
                finally
                {
                    // The edition is restored in finally, so a failing call cannot leave Starter
                    // set for the tests that follow.
                    AppHost.SetEdition(null);
                }
            }
            // EnableItem and MaskTargetItem are indexed by the BAR_ITEM value minus one.
            Assert.False(bar.EnableItem[(int)Bar.BAR_ITEM.BARITEM_ROTATION - 1]);
            Assert.True(bar.EnableItem[(int)Bar.BAR_ITEM.BARITEM_KEYBOARD - 1]);
            Assert.True(bar.MaskTargetItem[(int)Bar.BAR_ITEM.BARITEM_KEYBOARD - 1]);
        }
    }
}
