using System;
using System.IO;
using Xunit;

// The device file is one process-wide setting, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Writes a device file for the stand-in and points RENBEVO_DEVICE_FILE at it.
    /// </summary>
    public sealed class DeviceFile : IDisposable
    {
        public string Path { get; private set; }

        public DeviceFile(string text)
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "devices-" + Guid.NewGuid().ToString("N") + ".txt");
            Write(text);
            Environment.SetEnvironmentVariable("RENBEVO_DEVICE_FILE", Path);
        }

        // Written beside and moved over, so the stand-in never reads a half-written file.
        public void Write(string text)
        {
            string next = Path + ".new";
            File.WriteAllText(next, text);
            if (File.Exists(Path)) File.Replace(next, Path, null); else File.Move(next, Path);
        }

        public void Dispose()
        {
            File.Delete(Path);
        }
    }
}
