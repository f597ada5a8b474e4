/*
 * Starts one agent for the tests and gives them a WebSocket client to drive it. AgentFixture saves
 * the config with the test port, runs FrmAbout on a background STA thread and waits until the main
 * form has a handle. The Agent collection makes xunit share that single fixture. Page connects and
 * waits for AgentStatusE, then pairs each Send with an Expect that reads the queue filled by the
 * socket's handler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using RENBEVO;
using WebSocketSharp;
using Xunit;

namespace Tests
{
    [CollectionDefinition("Agent")]
    public class AgentCollection : ICollectionFixture<AgentFixture>
    {
    }

    /// <summary>
    /// The agent as the program starts it: the real FrmAbout on a UI thread of its own, its
    /// WebSocket service on 127.0.0.1, the device stand-in reading a copy of the sample device
    /// file.
    /// </summary>
    public sealed class AgentFixture : IDisposable
    {
        public const int Port = 14899;
        public readonly DeviceFile Devices;
        public readonly string Sample;

        public AgentFixture()
        {
            string stubs = Path.GetFullPath(Path.Combine(Application.StartupPath, "../../../../stubs"));
            Sample = File.ReadAllText(Path.Combine(stubs, "devices.txt")).Replace("photo = face.png", "photo = " + Path.Combine(stubs, "face.png"));
            Devices = new DeviceFile(Sample);
            RENBEVOUtility.Utility.Saveconfig(Application.StartupPath + "\\RENBEVO_Agent.conf", Port.ToString(), "0", "1");
            Thread ui = new Thread(() => Application.Run(new FrmAbout())) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Polls up to 300 times at 100 ms, about 30 seconds, because Invoke fails on a form
            // whose handle does not exist yet.
            for (int i = 0; i < 300 && (GL_SCR.formMain == null || !GL_SCR.formMain.IsHandleCreated); i++) Thread.Sleep(100);
            Assert.True(GL_SCR.formMain != null && GL_SCR.formMain.IsHandleCreated, "the main window did not open");
        }

        /// <summary>Runs on the agent's UI thread.</summary>
        public void OnUi(Action action)
        {
            GL_SCR.formMain.Invoke(action);
        }

        public T OnUi<T>(Func<T> func)
        {
            return (T)GL_SCR.formMain.Invoke(func);
        }

        /// <summary>Writes the sample device file with one key's value replaced in a section.</summary>
        public void Set(string section, string key, string value)
        {
            Devices.Write(Edit(Sample, section, key, value));
        }

        public static string Edit(string text, string section, string key, string value)
        {
            int start = text.IndexOf("[" + section + "]");
            // Searches for the key only after the section header, and needs a newline both before
            // the key and after its value. With [R]\nname = A\n, Edit(text, "R", "name", "B")
            // yields [R]\nname = B\n.
            int line = text.IndexOf("\n" + key + " = ", start);
            int end = text.IndexOf('\n', line + 1);
            return text.Substring(0, line + 1) + key + " = " + value + text.Substring(end);
        }

        public void Dispose()
        {
            OnUi(() => GL_SCR.formMain.Close());
            Devices.Dispose();
        }
    }

    /// <summary>A web page's side: a websocket-sharp client that keeps what the agent sends.</summary>
    public sealed class Page : IDisposable
    {
        private readonly WebSocket socket;
        private readonly BlockingCollection<JObject> received = new BlockingCollection<JObject>();
        public readonly List<JObject> Skipped = new List<JObject>();

        public Page(int port = AgentFixture.Port)
        {
            socket = new WebSocket("ws://127.0.0.1:" + port + "/RENBEVOAgent");
            socket.OnMessage += (sender, e) => received.Add(JObject.Parse(e.Data));
            socket.Connect();
            // A new Page is usable only once AgentStatusE has arrived; if it does not come within
            // 10 seconds, the constructor throws TimeoutException.
            Expect("AgentStatusE");
        }

        public JObject Send(object command, string reply, int seconds = 10)
        {
            Send(command);
            return Expect(reply, seconds);
        }

        public void Send(object command)
        {
            socket.Send(JObject.FromObject(command).ToString());
        }

        /// <summary>The next message named so; the others on the way are kept in Skipped.</summary>
        public JObject Expect(string message, int seconds = 10)
        {
            JObject next;
            DateTime until = DateTime.Now.AddSeconds(seconds);
            // Each wait is recomputed from one fixed deadline and clamped at zero, so skipped
            // messages do not stretch the total time.
            while (received.TryTake(out next, Math.Max(0, (int)(until - DateTime.Now).TotalMilliseconds)))
            {
                if ((string)next["Message"] == message) return next;
                // Skipped messages are not put back in the queue, so a later Expect for one of
                // them will not find it.
                Skipped.Add(next);
            }
            throw new TimeoutException("no " + message + " came; got " + string.Join(", ", Skipped.Select(m => (string)m["Message"])));
        }

        public void Dispose()
        {
            socket.Close();
            // Waits up to 50 times 50 ms for GL_SCR.WebpageOnline to turn false, so the next test
            // starts with no page marked online.
            for (int i = 0; i < 50 && GL_SCR.WebpageOnline; i++) Thread.Sleep(50);
        }
    }

    static class Reflect
    {
        public static T Field<T>(object owner, string name)
        {
            // GetField searches only the runtime type, so a private field declared on a base class
            // is not found, and a wrong name ends in NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(Type type, object owner, string name, params object[] args)
        {
            return type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }
    }
}
