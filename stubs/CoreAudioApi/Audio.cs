// Stand-in for the CoreAudioApi wrapper of Windows Core Audio: the sound device is a host that is
// not here. It keeps the default endpoint's level (0..100) and mute in one file, "level mute",
// at $COREAUDIO_ENDPOINT (default ~/.coreaudio-endpoint), which the user32 stand-in's volume
// keys change as the Windows shell does.
using System;
using System.IO;

namespace CoreAudioApi
{
    public class Audio
    {
        private static string EndpointFile()
        {
            string path = Environment.GetEnvironmentVariable("COREAUDIO_ENDPOINT");
            return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".coreaudio-endpoint") : path;
        }

        private static int[] Read()
        {
            int[] state = new int[] { 100, 0 };
            try
            {
                string[] parts = File.ReadAllText(EndpointFile()).Split(new char[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                state[0] = int.Parse(parts[0]);
                state[1] = int.Parse(parts[1]);
            }
            catch (Exception)
            {
                // No endpoint file yet: full level, not muted.
            }
            return state;
        }

        public int GetVolume()
        {
            return Read()[0];
        }

        public void SetVolume(float level)
        {
            int[] state = Read();
            state[0] = (int)Math.Max(0, Math.Min(100, level));
            File.WriteAllText(EndpointFile(), state[0] + " " + state[1] + "\n");
        }

        public bool GetMuteStatus()
        {
            return Read()[1] != 0;
        }
    }
}
