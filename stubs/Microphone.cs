// Stand-in for the phone's microphone, a device that this machine does not have. It hears a 16-bit
// mono PCM WAV file at the rate it is opened with, looping, in real time: the file named by the
// environment variable MICROPHONE_WAV, else microphone.wav beside the program. It converts nothing.
using System;
using System.IO;
using System.Threading;
using NAudio.Wave;

namespace SmartDeviceProject1
{
    public class Microphone
    {
        private WaveFileReader reader;
        private int sampleRate;

        public Microphone(int sampleRate)
        {
            this.sampleRate = sampleRate;
            string fileName = Environment.GetEnvironmentVariable("MICROPHONE_WAV");
            if (string.IsNullOrEmpty(fileName))
                fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "microphone.wav");
            reader = new WaveFileReader(fileName);
        }

        /// <summary>
        /// Fills samples with the next ones in the file, from its beginning again when it ends,
        /// and returns after the time they take at the sample rate, as a device read does.
        /// </summary>
        public void Read(short[] samples)
        {
            byte[] buffer = new byte[samples.Length * 2];
            int count = 0;
            while (count < buffer.Length)
            {
                int read = reader.Read(buffer, count, buffer.Length - count);
                if (read == 0)
                    reader.Position = 0;
                count += read;
            }
            Buffer.BlockCopy(buffer, 0, samples, 0, buffer.Length);
            Thread.Sleep(samples.Length * 1000 / sampleRate);
        }
    }
}
