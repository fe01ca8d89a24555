using System;
using System.Runtime.InteropServices;

namespace TabletMain
{
    /// <summary>
    /// The LpcApi interface. This interface defines a set of procedures to access the the LPC Joystick Driver device.
    /// </summary>
    public class LpcApi
    {
        /// <summary>
        /// A handle to the loaded driver module.
        /// </summary>
        public static IntPtr hMod;

        /// <summary>
        /// Load the specified dynamic link library into the address space of the calling process.
        /// </summary>
        /// <param name="DllName">The name of the module to load. </param>
        /// <returns>If the function succeeds, the return value is a handle to the module.</returns>
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string DllName);//调用接口 加载 LPCToHID.DLL

        /// <summary>
        /// Retrieve the address of a procedure in a module that is loaded by the calling process.
        /// </summary>
        /// <param name="hModule">A handle to the module. </param>
        /// <param name="ProcName">The name of the procedure. </param>
        /// <returns>If the function succeeds, the return value is the address of the exported procedure.</returns>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule,string ProcName);

        /// <summary>
        /// Decrements the reference count of the specified loaded dynamic link library.
        /// </summary>
        /// <param name="hModule">A handle to the module. </param>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        [DllImport("kernel32")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// The StartIO procedure maps hardware link index port. Due to the fact that the Windows NT family of operating systems fully provides user mode applications with I/O privileges, you should call this procedure to enable the driver.
        /// </summary>
        /// <returns>If the procedure succeeds, the return value is true.</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool StartIO();//调用DLL里的函数 StartIO（）（导出函数）

        /// <summary>
        /// The StopIO procedure unmaps hardware link index port.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void StopIO();

        /// <summary>
        /// The GS_READREPORT union defines the new structure. All integer values are LITTLE ENDIAN.
        /// </summary>
        public struct GS_READREPORT
        {
            /// <summary>
            /// Specifies the acceleration of x coordinate data in a data packet.
            /// </summary>
            public ushort X_Axis;

            /// <summary>
            /// Specifies the acceleration of y coordinate data in a data packet.
            /// </summary>
            public ushort Y_Axis;

            /// <summary>
            /// Specifies the acceleration of z coordinate data in a data packet.
            /// </summary>
            public ushort Z_Axis;
        }

        /// <summary>
        /// The ReadJoystickReport procedure catches joystick data which is transferred via EC LPC port.
        /// </summary>
        /// <param name="GSObj">Receives a GS_READREPORT structure that contains the data send by Joystick. The GS_READREPORT structure should be first defined.
        /// 
        /// WORD X_Axis:
        /// Specifies the acceleration of x coordinate data in a data packet.
        /// 
        /// WORD Y_Axis:
        /// Specifies the acceleration of y coordinate data in a data packet.
        /// 
        /// WORD Z_Axis
        /// Specifies the acceleration of z coordinate data in a data packet.
        /// </param>
        /// <returns>If the procedure succeeds, the return value is nonzero.</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool ReadJoystickReport(ref GS_READREPORT GSObj);

        /// <summary>
        /// The SET_REPORT_ID_MODE procedure helps you to select correct Report Id mode. You must decide whether apply Report ID before operating the Joystick.
        /// </summary>
        /// <param name="Mode">Specifies the joystick whether send data with Report Id. This parameter can be NoReportID(false) or ReportID(true).</param>
        /// <returns>If the procedure succeeds, the return value is nonzero.</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool SET_REPORT_ID_MODE(byte Mode);

        /// <summary>
        /// The SET_BUTTON procedure helps you to control the button status of the joystick.
        /// </summary>
        /// <param name="Status">Specifies the button status of the joystick.</param>
        /// <returns>If the procedure succeeds, the return value is nonzero.</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool SET_BUTTON(byte Status);//调用DLL里的函数 SET_BUTTON()（导出函数）

        /// <summary>
        /// The JK_RANGE union defines the new structure. All integer values are LITTLE ENDIAN.
        /// </summary>
        public struct JK_RANGE
        {
            /// <summary>
            /// Specifies the value of X-Axis range medial.
            /// </summary>
            public ushort X_AxisRange_Med;

            /// <summary>
            /// Specifies the value of X-Axis range minimum.
            /// </summary>
            public ushort X_AxisRange_Min;

            /// <summary>
            /// Specifies the value of X-Axis range maximum.
            /// </summary>
            public ushort X_AxisRange_Max;

            /// <summary>
            /// Specifies the value of Y-Axis range medial.
            /// </summary>
            public ushort Y_AxisRange_Med;

            /// <summary>
            /// Specifies the value of Y-Axis range minimum.
            /// </summary>
            public ushort Y_AxisRange_Min;

            /// <summary>
            /// Specifies the value of Y-Axis range maximum.
            /// </summary>
            public ushort Y_AxisRange_Max;
        }

        /// <summary>
        /// The SetJoystickRange procedure helps you to adjust the maximum and minimum axis value for optimizing Joystick performance.
        /// </summary>
        /// <param name="JoystickAxisRangeObj">Receives a JK_RANGE structure that contains the axis range values. The JK_RANGE structure should be first defined.
        /// 
        /// ushort X_AxisRange_Med:
        /// Specifies the value of X-Axis range medial.
        /// 
        /// ushort X_AxisRange_Min:
        /// Specifies the value of X-Axis range minimum.
        /// 
        /// ushort X_AxisRange_Max:
        /// Specifies the value of X-Axis range maximum.
        /// 
        /// ushort Y_AxisRange_Med:
        /// Specifies the value of Y-Axis range medial.
        /// 
        /// ushort Y_AxisRange_Min:
        /// Specifies the value of Y-Axis range minimum.
        /// 
        /// ushort Y_AxisRange_Max:
        /// Specifies the value of Y-Axis range maximum.
        /// </param>
        /// <returns>If the procedure succeeds, the return value is nonzero.</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool SetJoystickRange(ref JK_RANGE JoystickAxisRangeObj);

        /// <summary>
        /// The ModifyDebugPort procedure helps you to modify I/O port of the Joystick. Usually, I/O port is 0x62/0x66. If you are busy with any issue of I/O port closing, you can do this function.
        /// </summary>
        /// <param name="IndexPort">Specifies the value of I/O Index port.</param>
        /// <param name="DataPort">Specifies the value of I/O Data port.</param>
        /// <returns>If the procedure succeeds, the return value is nonzero.</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool ModifyDebugPort(ushort IndexPort, ushort DataPort);

        /// <summary>
        /// The ModifyAcpiAddress procedure helps you modify ACPI base address. Usually, EC ACPI base address is 0x128. If you are busy with any issue of ACPI address closing, you can call this function.
        /// </summary>
        /// <param name="BaseAddress">Specifies the value of ACPI BASE address.</param>
        /// <returns>If the procedure succeeds, the return value is nonzero.</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool ModifyAcpiAddress(ushort BaseAddress);

        /// <summary>
        /// The EnableLpcApi method enable the Target device and set LPC API.
        /// </summary>
        /// <returns>The return value is true, if calling the API is success. Otherwise, it represents calling the API is failure.</returns>
        public static bool EnableLpcApi()
        {
            // Every other method here uses hMod, so this must run first; until it does, hMod is
            // IntPtr.Zero and each GetProcAddress lookup below fails, making the wrapper return
            // false instead of calling into the driver.
            hMod = LoadLibrary("LPCtoHID.dll");
            // A zero handle means the library could not be loaded, so hMod stays zero and later
            // wrapper calls report failure through their own lookups.
            if (hMod == IntPtr.Zero)
            {
                return false;
            }
            // The export is looked up by its exact name, so the string must match the library's
            // export table, including case.
            IntPtr pAddress = GetProcAddress(hMod, "StartIO");
            // When the library has no StartIO export, the method still reports success and leaves
            // the library loaded, so a true result does not prove that port access was started.
            if (pAddress != IntPtr.Zero)
            {
                // The delegate type fixes the StdCall convention and the bool return, and both
                // must match the export or the call corrupts the stack or misreads the result.
                StartIO sIO = (StartIO)Marshal.GetDelegateForFunctionPointer(pAddress, typeof(StartIO));
                bool is_success = sIO();
                if (!is_success)
                {
                    // On a failed start the module is released and hMod cleared, so later wrapper
                    // calls report failure through their own lookups.
                    FreeLibrary(hMod);
                    hMod = IntPtr.Zero;
                    return false;
                }
                return true;
            }
            else return true;
        }

        /// <summary>
        /// The disableLpcApi method disable the Target device and set LPC API.
        /// </summary>
        /// <returns>Always false.</returns>
        public static bool disableLpcApi()
        {
            // This relies on EnableLpcApi having stored a handle in hMod; with hMod still zero the
            // lookup fails and nothing is stopped or freed.
            IntPtr sAddress = GetProcAddress(hMod, "StopIO");
            if (sAddress != IntPtr.Zero)
            {
                // StopIO is called before FreeLibrary because the export's code lives in the
                // module and cannot run once the module is unloaded.
                StopIO aIO = (StopIO)Marshal.GetDelegateForFunctionPointer(sAddress, typeof(StopIO));
                aIO();
                FreeLibrary(hMod);
                // The result is false on every path, so callers cannot use it to tell whether
                // StopIO ran or the library was released.
                return false;
            }
            // Without a StopIO export the library is not freed here and stays loaded.
            return false;
        }

        /// <summary>
        /// The bReadJoystickReport method catches joystick data which is transferred via EC LPC port.
        /// </summary>
        /// <param name="GSObj">Receives a GS_READREPORT structure that contains the data send by Joystick. The GS_READREPORT structure should be first defined.</param>
        /// <returns>The return value is true, if calling the API is success. Otherwise, it represents calling the API is failure.</returns>
        public static bool bReadJoystickReport(ref GS_READREPORT GSObj)
        {
            // The export is resolved again on every call instead of being cached, so each read
            // pays for a name lookup; the result stays correct even if hMod changes between calls.
            IntPtr ReadAddress = GetProcAddress(hMod, "ReadJoystickReport");
            // A missing export gives the same false result as a failed read, so callers cannot
            // tell the two cases apart.
            if (ReadAddress == IntPtr.Zero)
            {
                return false;
            }
            // GS_READREPORT has no explicit layout attribute, so the marshaller sends its three
            // ushort fields in declaration order, six bytes in all, and the export must expect
            // that layout.
            ReadJoystickReport Joystick = (ReadJoystickReport)Marshal.GetDelegateForFunctionPointer(ReadAddress, typeof(ReadJoystickReport));
            // GSObj is passed by reference so the driver can fill in the axis fields; on a false
            // result its contents should not be relied on.
            return Joystick(ref GSObj);
        }

        /// <summary>
        /// The bSET_REPORT_ID_MODE method helps you to select correct Report Id mode. You must decide whether apply Report ID before operating the Joystick.
        /// </summary>
        /// <param name="Mode">Specifies the joystick whether send data with Report Id. This parameter can be NoReportID(false) or ReportID(true).</param>
        /// <returns>The return value is true, if calling the API is success. Otherwise, it represents calling the API is failure.</returns>
        public static bool bSET_REPORT_ID_MODE(byte Mode)
        {
            // The mode has to be chosen before the joystick is operated, so this call belongs
            // early in the setup that follows EnableLpcApi.
            IntPtr ModeAddress = GetProcAddress(hMod, "SET_REPORT_ID_MODE");
            if (ModeAddress == IntPtr.Zero)
            {
                return false;
            }
            // Mode is passed as a byte, not a bool, so 0 and 1 reach the driver as they are; any
            // other byte value is also sent without a check.
            SET_REPORT_ID_MODE ModeR = (SET_REPORT_ID_MODE)Marshal.GetDelegateForFunctionPointer(ModeAddress, typeof(SET_REPORT_ID_MODE));
            return ModeR(Mode);
        }

        /// <summary>
        /// The bSET_BUTTON method helps you to control the button status of the Joystick.
        /// </summary>
        /// <param name="Status">Specifies the button status of the joystick.</param>
        /// <returns>The return value is true, if calling the API is success. Otherwise, it represents calling the API is failure.</returns>
        public static bool bSET_BUTTON(byte Status)
        {
            // A false result here can mean either that the export is absent or that the driver
            // rejected the status.
            IntPtr SButtonAddress = GetProcAddress(hMod, "SET_BUTTON");
            if (SButtonAddress == IntPtr.Zero)
            {
                return false;
            }
            // Status is forwarded without any check, so which byte values are valid is decided
            // only by the driver.
            SET_BUTTON Status_Button = (SET_BUTTON)Marshal.GetDelegateForFunctionPointer(SButtonAddress, typeof(SET_BUTTON));
            return Status_Button(Status);
        }

        /// <summary>
        /// The bSetJoystickRange method helps you to adjust the maximum and minimum axis value for optimizing Joystick performance.
        /// </summary>
        /// <param name="JoystickAxisRangeObj">Receives a JK_RANGE structure that contains the axis range values. The JK_RANGE structure should be first defined.</param>
        /// <returns>The return value is true, if calling the API is success. Otherwise, it represents calling the API is failure.</returns>
        public static bool bSetJoystickRange(ref JK_RANGE JoystickAxisRangeObj)
        {
            // The range is sent as given; nothing here checks that Min is at most Med and Med at
            // most Max for either axis.
            IntPtr AxisRangeAddress = GetProcAddress(hMod, "SetJoystickRange");
            if (AxisRangeAddress == IntPtr.Zero)
            {
                return false;
            }
            // JK_RANGE holds six ushort fields in declaration order, twelve bytes in all, and
            // reordering them would change which value the driver reads for each limit.
            SetJoystickRange Joy_AxisRange = (SetJoystickRange)Marshal.GetDelegateForFunctionPointer(AxisRangeAddress, typeof(SetJoystickRange));
            return Joy_AxisRange(ref JoystickAxisRangeObj);
        }

        /// <summary>
        /// The bModifyDebugPort method helps you modify port address. Usually, port address is 0x62/0x66. 
        /// </summary>
        /// <param name="IndexPort">Specifies the value of I/O Index port.</param>
        /// <param name="DataPort">Specifies the value of I/O Data port.</param>
        /// <returns>The return value is true, if calling the API is success. Otherwise, it represents calling the API is failure.</returns>
        public static bool bModifyDebugPort(ushort IndexPort, ushort DataPort)
        {
            // Both ports are passed straight to the driver; for example, IndexPort 0x62 and
            // DataPort 0x66 would send the usual pair.
            IntPtr ModifyAddress = GetProcAddress(hMod, "ModifyDebugPort");
            if (ModifyAddress == IntPtr.Zero)
            {
                return false;
            }
            // Both parameters are ushort, matching the 16-bit width of the delegate signature, so
            // each port value has to fit in 0 to 65535.
            ModifyDebugPort ModifyPort = (ModifyDebugPort)Marshal.GetDelegateForFunctionPointer(ModifyAddress, typeof(ModifyDebugPort));
            return ModifyPort(IndexPort, DataPort);

        }


        /// <summary>
        /// The bModifyAcpiAddress method helps you modify ACPI BaseAddress. Usually, base address is 0x128. 
        /// </summary>
        /// <param name="BaseAddress">Specifies the value of ACPI BASE address.</param>
        /// <returns>The return value is true, if calling the API is success. Otherwise, it represents calling the API is failure.</returns>
        public static bool bModifyAcpiAddress(ushort BaseAddress)
        {
            // The base address is forwarded without a range check; 0x128 would send the usual
            // value.
            IntPtr ModifyBaseAddress = GetProcAddress(hMod, "ModifyAcpiAddress");
            if (ModifyBaseAddress == IntPtr.Zero)
            {
                return false;
            }
            // A false result here can mean either that the export is missing or that the driver
            // refused the address.
            ModifyAcpiAddress ModifyAddress = (ModifyAcpiAddress)Marshal.GetDelegateForFunctionPointer(ModifyBaseAddress, typeof(ModifyAcpiAddress));
            return ModifyAddress(BaseAddress);
        }
    }


}
