/*
 * Loads a native EC interface library at runtime and calls its exports through delegates built
 * from raw function pointers. EnableECapi must succeed first, because every other method resolves
 * its export from the module handle it stores in hMod. Each wrapper looks up its export by name on
 * every call and does nothing if the export is absent. WaitMailbox builds on bRead_Offset to poll
 * offset 0 until it reads zero or the tries run out.
 */
using System;
using System.Runtime.InteropServices;

namespace TabletMain{
  public class EcApi
  {
      /// <summary>
      /// Module handle shared by all wrappers; it is set only by EnableECapi and released by
      /// disableEcapi, so wrappers called outside that window use whatever value it holds.
      /// </summary>
      public static IntPtr hMod;
     //===========================dll Function===========================
       [DllImport("kernel32.dll")]
       public static extern IntPtr LoadLibrary(string DllName);
       [DllImport("kernel32.dll")]
       public static extern IntPtr GetProcAddress(IntPtr hModule,string ProcName);
       [DllImport("kernel32")]
       public static extern bool FreeLibrary(IntPtr hModule);
     //===========================ec Funtion===========================
       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate bool StartIO();
       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate void StopIO();
       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate byte Read_Offset(Byte Index);
       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate void Write_Offset(Byte Index, Byte Value);

       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate byte Read_Port(UInt16 Address);
       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate void Write_Port(UInt16 Address, Byte Value);

       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate byte Read_SRAM(UInt16 Address);
       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate void Write_SRAM(UInt16 Address, Byte Value);
       
       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate void Modify_offset_Port(UInt16 IndexPort, UInt16 DataPort);
       [UnmanagedFunctionPointer(CallingConvention.StdCall)] 
       public delegate void Modify_debug_Port(UInt16 IndexPort, UInt16 DataPort);
    //*************************************************************************************
       public static bool EnableECapi()
       {
            // Passing only a file name makes Windows search its standard DLL paths, so which copy
            // loads depends on where the process runs.
            hMod = LoadLibrary("EC_Interface.dll");
            if (hMod == IntPtr.Zero)
            {
                return false;
            }
            else
            {
                IntPtr pStartIO = GetProcAddress(hMod, "StartIO");
                if (pStartIO != IntPtr.Zero)
                {
                     StartIO pFunc = (StartIO)Marshal.GetDelegateForFunctionPointer(pStartIO, typeof(StartIO));
                    // StartIO is called once here, and its result decides whether the library
                    // stays loaded.
                    bool rtn=pFunc();
                     if(rtn==false)
                    {
                        // A false result from StartIO unloads the library before returning false,
                        // so the caller does not need to call disableEcapi after a failed start.
                        FreeLibrary(hMod);
                        return false;
                    }
                     return true;
                }
                else
                {
                    // If the library loads but has no StartIO export, this still counts as success
                    // and the library stays loaded.
                    return true;
                }
            }
       }
       public static bool disableEcapi()
       {
           //free library
           IntPtr pStopIO = GetProcAddress(hMod, "StopIO");
           // StopIO runs before FreeLibrary because its code lives in the module being unloaded.
           if(pStopIO != IntPtr.Zero)
           {
                StopIO MyStopIO= (StopIO)Marshal.GetDelegateForFunctionPointer(pStopIO, typeof(StopIO));
                MyStopIO();

               FreeLibrary(hMod);
               return false;
           }
           else
           {
               FreeLibrary(hMod);
               return true;
           }
       }
       public static byte bRead_Offset(byte Index)
       {
           // The export is resolved again on every call instead of being cached, so each read
           // costs a GetProcAddress lookup as well as the native call.
           IntPtr pRead_Offset = GetProcAddress(hMod, "Read_Offset");
           if (pRead_Offset != IntPtr.Zero)
           {
               Read_Offset Func = (Read_Offset)Marshal.GetDelegateForFunctionPointer(pRead_Offset, typeof(Read_Offset));
               // A missing Read_Offset export yields 0, which callers cannot tell apart from a
               // real zero byte.
               return Func(Index);
           }
           else
               return 0;
       }
       public static void bWrite_Offset(byte Index, byte Value)
       {
           IntPtr pWrite_Offset = GetProcAddress(hMod, "Write_Offset");
           if (pWrite_Offset != IntPtr.Zero)
           {
               Write_Offset Func = (Write_Offset)Marshal.GetDelegateForFunctionPointer(pWrite_Offset, typeof(Write_Offset));
               Func(Index, Value);
           }
       }
       //------------
       public static byte bRead_Port(UInt16 Index)
       {
           IntPtr pRead_Port = GetProcAddress(hMod, "Read_Port");
           if (pRead_Port != IntPtr.Zero)
           {
               Read_Port Func = (Read_Port)Marshal.GetDelegateForFunctionPointer(pRead_Port, typeof(Read_Port));
               return Func(Index);
           }
           else
               return 0;
       }
       public static void bWrite_Port(UInt16 Index, byte Value)
       {
           IntPtr pWrite_Port = GetProcAddress(hMod, "Write_Port");
           if (pWrite_Port != IntPtr.Zero)
           {
               Write_Port Func = (Write_Port)Marshal.GetDelegateForFunctionPointer(pWrite_Port, typeof(Write_Port));
               Func(Index, Value);
           }
       }
       //-----
       public static void bModify_offset_Port(UInt16 IndexPort, UInt16 DataPort)
       {
           IntPtr pModify_offset_Port = GetProcAddress(hMod, "Modify_offset_Port");
           if (pModify_offset_Port != IntPtr.Zero)
           {
               Modify_offset_Port Func = (Modify_offset_Port)Marshal.GetDelegateForFunctionPointer(pModify_offset_Port, typeof(Modify_offset_Port));
               Func(IndexPort, DataPort);
           }
       }
       public static void bModify_debug_Port(UInt16 IndexPort, UInt16 DataPort)
       {
           IntPtr pModify_debug_Port = GetProcAddress(hMod, "Modify_debug_Port");
           if (pModify_debug_Port != IntPtr.Zero)
           {
               Modify_debug_Port Func = (Modify_debug_Port)Marshal.GetDelegateForFunctionPointer(pModify_debug_Port, typeof(Modify_debug_Port));
               Func(IndexPort, DataPort);
           }
       }
       //===
       public static bool WaitMailbox()
       {
           int i = 0;
           byte mailbox;
           // The read comes before the counter test, so the loop makes up to 31 reads with 30
           // sleeps of 100 ms, about 3 seconds in all. For example, if offset 0 reads 5, 5, then
           // 0, the loop sleeps twice and then exits.
           while (((mailbox = bRead_Offset(0)) != 0) && (i < 30))
           {
               System.Threading.Thread.Sleep(100);
               i++;
           }
           // The last read decides: a mailbox still nonzero when the tries run out means timeout.
           if (mailbox != 0)
               return false;
           else
               return true;
       }
    }
}
