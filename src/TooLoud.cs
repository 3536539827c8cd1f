using System;
using System.Collections.Generic;
using NAudio.Wave;

namespace SmartDeviceProject1
{
    /// <summary>
    /// Hears the microphone a tenth of a second at a time, 8000 samples a second, 16-bit, mono,
    /// and hands what it hears to the WaveFile that is recording, if one is.
    /// </summary>
    public class TooLoud
    {
        private const int SampleRate = 8000;
        private static Microphone microphone;
        private static WaveFile recording;

        /// <summary>
        /// Reads the next 800 samples and returns their level in decibels, 20 * log10 of their
        /// RMS. For example, a square wave of +-1000 gives 60; silence gives negative infinity.
        /// </summary>
        public static double TestProc()
        {
            if (microphone == null)
                microphone = new Microphone(SampleRate);
            short[] samples = new short[SampleRate / 10];
            microphone.Read(samples);
            if (recording != null)
                recording.samples.AddRange(samples);
            double sum = 0;
            foreach (short sample in samples)
                sum += (double)sample * sample;
            return Form1.LinearToDecibels(Math.Sqrt(sum / samples.Length));
        }

        /// <summary>
        /// Records what TestProc hears between Start2 and Stop; a later Start2 adds on. Save
        /// writes all of it as a 16-bit mono PCM WAV at 8000 Hz.
        /// </summary>
        public class WaveFile
        {
            internal List<short> samples = new List<short>();

            public void Start2()
            {
                recording = this;
            }

            public void Stop()
            {
                if (recording == this)
                    recording = null;
            }

            public void Save(string fileName)
            {
                using (WaveFileWriter writer = new WaveFileWriter(fileName, new WaveFormat(SampleRate, 16, 1)))
                {
                    writer.WriteSamples(samples.ToArray(), 0, samples.Count);
                }
            }
        }
    }
}
