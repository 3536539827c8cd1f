/*
 * These tests click Form1's private menu items by reflection on the thread that created the form,
 * then check its labels, menu states, saved WAV and composed messages. Measure arms a Windows
 * Forms timer that clicks Stop, then clicks Start. The assertions that follow rely on Start's
 * click returning only after Stop has run. The tests must run one at a time because they share the
 * microphone, environment variables, the current directory and Console.Out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NAudio.Wave;
using SmartDeviceProject1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartDeviceProject1.Tests
{
    /// <summary>
    /// Drives Form1 through its menus as a user does. TooLoud opens the microphone once, so every
    /// test hears the same WAV: a square wave of +-1000, which measures 60 dB.
    /// </summary>
    public class Form1Tests
    {
        /// <summary>
        /// Shared by all tests for the input WAV, the recorded file, the copied tmail program, the
        /// script directory and its log.
        /// </summary>
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "SoundMeasuringTests");

        static Form1Tests()
        {
            Directory.CreateDirectory(Folder);
            string wav = Path.Combine(Folder, "square.wav");
            // 8000 samples at 8000 Hz is one second of audio, which Microphone loops.
            short[] samples = new short[8000];
            for (int i = 0; i < samples.Length; i++)
                samples[i] = (short)(i % 16 < 8 ? 1000 : -1000);
            using (WaveFileWriter writer = new WaveFileWriter(wav, new WaveFormat(8000, 16, 1)))
            {
                writer.WriteSamples(samples, 0, samples.Length);
            }
            // This is set before any Form1 exists, because Microphone reads the variable only when
            // TooLoud first opens it.
            Environment.SetEnvironmentVariable("MICROPHONE_WAV", wav);
        }

        static T Get<T>(Form1 form, string name)
        {
            // GetField returns null for an unknown name, so a renamed field fails here with
            // NullReferenceException.
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Click(Form1 form, string menuItem)
        {
            Get<MenuItem>(form, menuItem).PerformClick();
        }

        static void After(int milliseconds, Action action)
        {
            // Tick runs on the UI thread only while it pumps messages, such as inside a click that
            // blocks.
            Timer timer = new Timer();
            timer.Interval = milliseconds;
            // Stopping the timer first makes the action run once.
            timer.Tick += delegate { timer.Stop(); action(); };
            timer.Start();
        }

        static Form1 Open()
        {
            Form1 form = new Form1();
            form.Show();
            // This lets the messages queued by Show run before the first assertion.
            Application.DoEvents();
            return form;
        }

        /// <summary>Menu > Start, then Menu > Stop after the given time.</summary>
        static void Measure(Form1 form, int milliseconds)
        {
            // The timer is armed before Start is clicked because the click is expected not to
            // return until this Stop click has run from the message loop.
            After(milliseconds, delegate { Click(form, "menuItem7"); });
            Click(form, "menuItem6");
        }

        static string Output(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // finally restores Console.Out even when the click throws, so later tests write to the
            // real console.
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void OpenShowsZeroReadingsAndOnlyStartEnabled()
        {
            using (Form1 form = Open())
            {
                Assert.Equal("Sound Measuring", form.Text);
                Assert.Equal("0.00", Get<Label>(form, "label3").Text);
                Assert.Equal("Max: 0.00", Get<Label>(form, "lblMax").Text);
                Assert.Equal("Elapsed Time: 0h 0m 0s", Get<Label>(form, "lblTime").Text);
                Assert.Equal("Avarage: 0.00", Get<Label>(form, "lbl_avag").Text);
                Assert.True(Get<MenuItem>(form, "menuItem6").Enabled);
                // Stop, e-mail and SMS are all expected to be disabled until a measurement has
                // run.
                Assert.False(Get<MenuItem>(form, "menuItem7").Enabled);
                Assert.False(Get<MenuItem>(form, "menuItem4").Enabled);
                Assert.False(Get<MenuItem>(form, "menuItem8").Enabled);
            }
        }

        [Fact]
        public void StartMeasuresTheMicrophoneUntilStop()
        {
            using (Form1 form = Open())
            {
                Measure(form, 500);
                // Every 800-sample read of the square wave measures exactly 60 dB, so the current
                // and maximum readings agree.
                Assert.Equal("60", Get<Label>(form, "label3").Text);
                Assert.Equal("Max: 60", Get<Label>(form, "lblMax").Text);
                Assert.True(Get<MenuItem>(form, "menuItem6").Enabled);
                Assert.False(Get<MenuItem>(form, "menuItem7").Enabled);
            }
        }

        [Fact]
        public void TicksShowElapsedTimeAndMeanAcrossStopAndStart()
        {
            using (Form1 form = Open())
            {
                Measure(form, 3500);
                Assert.Equal("Elapsed Time: 0h 0m 3s", Get<Label>(form, "lblTime").Text);
                Assert.Equal("Avarage: 60", Get<Label>(form, "lbl_avag").Text);
                Measure(form, 1500);
                // The expected total is 3 + 1 = 4 s, not 5. The half second of each run is not
                // counted, and time carries across Stop and Start.
                Assert.Equal("Elapsed Time: 0h 0m 4s", Get<Label>(form, "lblTime").Text);
                Assert.Equal("Avarage: 60", Get<Label>(form, "lbl_avag").Text);
            }
        }

        [Fact]
        public void SilentTicksCarrySecondsAndMinutesAndAverageZero()
        {
            using (Form1 form = new Form1())
            {
                MethodInfo tick = typeof(Form1).GetMethod("timer2_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
                // 3661 = 3600 + 60 + 1 ticks on a form never shown, so both seconds and minutes
                // must carry.
                for (int i = 0; i < 3661; i++)
                    tick.Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Equal("Elapsed Time: 1h 1m 1s", Get<Label>(form, "lblTime").Text);
                // No sound was measured, so the mean of the ticks is expected to be 0.
                Assert.Equal("Avarage: 0", Get<Label>(form, "lbl_avag").Text);
            }
        }

        [Fact]
        public void SetSigFigsKeepsThreeDigits()
        {
            Assert.Equal(123, Form1.SetSigFigs(123.456, 3), 9);
            // Three significant digits of 0.045678 round to 0.0457, not to three decimal places.
            Assert.Equal(0.0457, Form1.SetSigFigs(0.045678, 3), 9);
            Assert.Equal(-123, Form1.SetSigFigs(-123.456, 3), 9);
            // Zero is compared exactly, with no precision argument.
            Assert.Equal(0, Form1.SetSigFigs(0, 3));
        }

        [Fact]
        public void ExitSavesWhatWasHeardWhileMeasuring()
        {
            string directory = Environment.CurrentDirectory;
            // RecordedFile.wav is expected in the current directory, so that directory is switched
            // to Folder and restored in finally.
            Environment.CurrentDirectory = Folder;
            try
            {
                // Deleting the file first keeps one left from an earlier run from passing the
                // test.
                File.Delete("RecordedFile.wav");
                using (Form1 form = Open())
                {
                    Measure(form, 500);
                    // Exit is expected to save the recording. Leaving the using then disposes the
                    // form.
                    Click(form, "menuItem3");
                }
                using (WaveFileReader reader = new WaveFileReader("RecordedFile.wav"))
                {
                    Assert.Equal(new WaveFormat(8000, 16, 1), reader.WaveFormat);
                    // TestProc adds 800 samples per read, so the count is a whole number of reads,
                    // at least two in 500 ms.
                    Assert.True(reader.SampleCount >= 1600 && reader.SampleCount % 800 == 0);
                    byte[] data = new byte[reader.Length];
                    reader.Read(data, 0, data.Length);
                    // Every 16-bit sample must have magnitude 1000, so only what the microphone
                    // heard was written.
                    for (int i = 0; i < data.Length; i += 2)
                        Assert.Equal(1000, Math.Abs((int)BitConverter.ToInt16(data, i)));
                }
            }
            finally
            {
                Environment.CurrentDirectory = directory;
            }
        }

        [Fact]
        public void SendEmailEndsTmailAndComposesTheResult()
        {
            string tmail = Path.Combine(Folder, "tmail.exe");
            // This copy of sleep appears in the process list as tmail.exe, the process the e-mail
            // item is expected to end.
            File.Copy("/bin/sleep", tmail, true);
            using (Process process = Process.Start(tmail, "60"))
            using (Form1 form = Open())
            {
                Measure(form, 500);
                string output = Output(delegate { Click(form, "menuItem4"); });
                // 500 ms passes no whole second, so elapsed time still reads 0s. The compose form
                // writes this body to standard output.
                Assert.Contains("Sound Measuring\r\nMax: 60 db\r\nElapsed Time: 0h 0m 0s", output);
                // Waits up to 5 s for the 60-second sleep process to have been ended.
                Assert.True(process.WaitForExit(5000));
            }
        }

        [Fact]
        public void SendSmsComposesTheResult()
        {
            using (Form1 form = Open())
            {
                Measure(form, 500);
                string output = Output(delegate { Click(form, "menuItem8"); });
                Assert.Contains("SMS", output);
                Assert.Contains("Sound Measuring\r\nMax: 60 db\r\nElapsed Time: 0h 0m 0s", output);
            }
        }

        [Fact]
        public void AboutOpensModal()
        {
            using (Form1 form = Open())
            {
                Form about = null;
                // The check is scheduled before the click because ShowDialog blocks it. It runs
                // inside the modal loop and closes the dialog so the click returns.
                After(300, delegate
                {
                    // The form is found by the Name set in its InitializeComponent.
                    about = Application.OpenForms["About"];
                    Assert.True(about.Modal);
                    about.Close();
                });
                Click(form, "menuItem5");
                Assert.Equal("About", about.Text);
            }
        }

        [Fact]
        public void VendorLinkGoesToXdgOpen()
        {
            string bin = Path.Combine(Folder, "bin");
            string log = Path.Combine(Folder, "xdg-open.log");
            Directory.CreateDirectory(bin);
            File.Delete(log);
            // The script writes its first argument, the link target, into the log. Putting bin
            // first on PATH makes the link find this script ahead of any other xdg-open.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + log + "\n");
            // The shell cannot run the script without the execute bit.
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                using (Form1 form = Open())
                {
                    LinkLabel link = Get<LinkLabel>(form, "linkLabel1");
                    // OnClick is protected, so it is invoked through Control by reflection.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { EventArgs.Empty });
                }
                // The opener runs as a separate process, so the log is polled for up to 50 × 100
                // ms = 5 s.
                for (int i = 0; i < 50 && !File.Exists(log); i++)
                    System.Threading.Thread.Sleep(100);
                // echo adds the trailing newline.
                Assert.Equal("http://vendor.example/\n", File.ReadAllText(log));
            }
            finally
            {
                // Restores PATH so later tests find the system commands again.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
