// Stand-in for the Windows 7 Sensor and Location API wrapper: the sensors are devices that are
// not here. $SENSORS lists the sensors present by their states, for instance "Ready" or
// "NotAvailable,Ready"; unset or empty means none.
using System;

namespace Windows7.Sensors
{
    public enum SensorState
    {
        Ready = 0,
        NotAvailable = 1,
        NoData = 2,
        Initializing = 3,
        AccessDenied = 4,
        Error = 5
    }

    public class Sensor
    {
        public SensorState State;
    }

    public static class SensorManager
    {
        public static Sensor[] GetAllSensors()
        {
            string setting = Environment.GetEnvironmentVariable("SENSORS") ?? "";
            string[] states = setting.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            Sensor[] sensors = new Sensor[states.Length];
            for (int i = 0; i < states.Length; i++)
            {
                sensors[i] = new Sensor();
                sensors[i].State = (SensorState)Enum.Parse(typeof(SensorState), states[i].Trim());
            }
            return sensors;
        }
    }
}
