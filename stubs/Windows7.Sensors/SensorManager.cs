// Stand-in for the Windows 7 Sensor and Location API wrapper: the sensors are devices that are
// not here. $SENSORS lists the sensors present by their states, for instance "Ready" or
// "NotAvailable,Ready"; unset or empty means none. A state alone is the board's 3D accelerometer;
// another sensor is given as TYPEID:STATE, its type GUID before the state.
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
        public Guid TypeId;
    }

    public static class SensorManager
    {
        private static readonly Guid Accelerometer3D = new Guid("C2FB0F5F-E2D2-4C78-BCD0-352A9582819D");

        public static Sensor[] GetAllSensors()
        {
            string setting = Environment.GetEnvironmentVariable("SENSORS") ?? "";
            string[] states = setting.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            Sensor[] sensors = new Sensor[states.Length];
            for (int i = 0; i < states.Length; i++)
            {
                string[] typeAndState = states[i].Trim().Split(':');
                sensors[i] = new Sensor();
                sensors[i].TypeId = typeAndState.Length > 1 ? new Guid(typeAndState[0]) : Accelerometer3D;
                sensors[i].State = (SensorState)Enum.Parse(typeof(SensorState), typeAndState[typeAndState.Length - 1]);
            }
            return sensors;
        }
    }
}
