/*
 * Calls the EC and LPC driver wrappers directly and checks both their return values and the lines
 * in AppHost.StubsLog. The EC tests cover offset writes through changed ports and the mailbox wait
 * with its timeout. They also cover what EnableECapi and disableEcapi report when StartIO fails or
 * the library is absent; the latter cases run in separate processes through EcProbe. The LPC test
 * reads the joystick report before start, after a range is set, and after disable.
 * CheckWifiBtExist is checked against device lists placed in SETUPAPI_DEVICES.
 */
using System;
using TabletMain;
using Xunit;

namespace TabletTests
{
    /// <summary>
    /// The public driver calls: EcApi, LpcApi and Main.CheckWifiBtExist.
    /// </summary>
    public class DriverTests
    {
        [Fact]
        public void EcOffsetsAndTheMailboxWait()
        {
            Assert.True(EcApi.EnableECapi());
            AppHost.ClearStubsLog();
            // Offset access moves to ports 0x68/0x6C, and the log then shows bWrite_Offset using
            // them.
            EcApi.bModify_offset_Port(0x68, 0x6C);
            EcApi.bModify_debug_Port(0x2E, 0x2F);
            EcApi.bWrite_Offset(0x10, 0x5A);
            Assert.Equal((byte)0x5A, EcApi.bRead_Offset(0x10));
            string log = AppHost.StubsLog();
            Assert.Contains("Modify_offset_Port(0x68, 0x6c)", log);
            Assert.Contains("Modify_debug_Port(0x2e, 0x2f)", log);
            Assert.Contains("Write_Offset(0x10, 0x5a) through ports 0x68/0x6c", log);

            // With offset 0 at 0, WaitMailbox returns true. With it at 1, WaitMailbox returns
            // false after waiting between 2.5 and 5 s.
            EcApi.bWrite_Offset(0, 0);
            Assert.True(EcApi.WaitMailbox());
            EcApi.bWrite_Offset(0, 1);
            DateTime start = DateTime.Now;
            Assert.False(EcApi.WaitMailbox());
            Assert.InRange((DateTime.Now - start).TotalSeconds, 2.5, 5);
            // Offset 0 is cleared again, so later tests find the mailbox free.
            EcApi.bWrite_Offset(0, 0);
        }

        [Fact]
        public void EcEnableFailsWhenStartIoFailsAndDisableReportsStopIo()
        {
            EcApi.EnableECapi();
            // EC_STARTIO=0 makes enable fail. The variable is set back to 1 in finally because it
            // is process-wide.
            AppHost.setenv("EC_STARTIO", "0", 1);
            try
            {
                Assert.False(EcApi.EnableECapi());
            }
            finally
            {
                AppHost.setenv("EC_STARTIO", "1", 1);
            }
            Assert.True(EcApi.EnableECapi());
            // After a successful enable, disableEcapi returns false, since StopIO is found.
            Assert.False(EcApi.disableEcapi());
        }

        [Fact]
        public void EcEnableWithoutTheLibraryOrWithoutStartIo()
        {
            // Enabled, handle kept, disabled (StopIO found gives false, missing gives true).
            Assert.Equal("True True False", EcProbe.Run(EcProbe.Folder("EC_Interface.dll")));
            // Without any EC_Interface.dll nothing is enabled and no handle is kept.
            Assert.Equal("False False False", EcProbe.Run(EcProbe.Folder(null)));
            Assert.Equal("True True True", EcProbe.Run(EcProbe.Folder("libdwmapi.so")));
        }

        [Fact]
        public void LpcJoystickReportsOnlyAfterStartAtTheMiddleOfItsRange()
        {
            LpcApi.GS_READREPORT report = new LpcApi.GS_READREPORT();
            // The library is loaded but not started, so reading a report fails.
            LpcApi.hMod = LpcApi.LoadLibrary("LPCtoHID.dll");
            Assert.False(LpcApi.bReadJoystickReport(ref report));

            Assert.True(LpcApi.EnableLpcApi());
            LpcApi.JK_RANGE range = new LpcApi.JK_RANGE();
            // Reports start at the middle of each range: (100 + 300) / 2 = 200 and (0 + 1000) / 2
            // = 500.
            range.X_AxisRange_Min = 100;
            range.X_AxisRange_Max = 300;
            range.Y_AxisRange_Min = 0;
            range.Y_AxisRange_Max = 1000;
            Assert.True(LpcApi.bSetJoystickRange(ref range));
            Assert.True(LpcApi.bReadJoystickReport(ref report));
            Assert.Equal(200, report.X_Axis);
            Assert.Equal(500, report.Y_Axis);

            AppHost.ClearStubsLog();
            Assert.True(LpcApi.bSET_REPORT_ID_MODE(1));
            Assert.True(LpcApi.bSET_BUTTON(0x03));
            Assert.True(LpcApi.bModifyDebugPort(0x62, 0x66));
            Assert.True(LpcApi.bModifyAcpiAddress(0x128));
            string log = AppHost.StubsLog();
            Assert.Contains("report ID mode 1", log);
            Assert.Contains("button 0x03", log);
            Assert.Contains("debug ports 0x62/0x66", log);
            Assert.Contains("ACPI base 0x128", log);

            // Disable returns false, and after it reports fail again.
            Assert.False(LpcApi.disableLpcApi());
            Assert.False(LpcApi.bReadJoystickReport(ref report));
        }

        [Fact]
        public void WifiBtExistOnlyForANetworkDeviceOnUsb()
        {
            const string net = "4d36e972-e325-11ce-bfc1-08002be10318";
            try
            {
                // The result is true only when a device of the net class has a USB instance path.
                // The first list adds one, with the GUID in braces. The second has net only on PCI
                // and a USB device of another class.
                AppHost.setenv("SETUPAPI_DEVICES", net + @"=PCI\VEN_8086&DEV_0085\1,ROOT;{" + net + @"}=USB\VID_0BDA&PID_8176\00E04C", 1);
                Assert.True(Main.CheckWifiBtExist());
                AppHost.setenv("SETUPAPI_DEVICES", net + @"=PCI\VEN_8086&DEV_0085\1,ROOT;4d36e96c-e325-11ce-bfc1-08002be10318=USB\VID_0D8C\1", 1);
                Assert.False(Main.CheckWifiBtExist());
            }
            finally
            {
                // The list is cleared in finally, because the variable holds for the whole
                // process.
                AppHost.setenv("SETUPAPI_DEVICES", "", 1);
            }
        }
    }
}
