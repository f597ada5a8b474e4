using System.Threading;
using RENBEVO;

namespace MyThreading
{
    /// <summary>
    /// Sends rising reading progress to the web page while a read runs: ReadingProgressE for an ID
    /// card until the reply is sent (GL_SCR.sendSuccess) or StopTimer, PPReadingProgressE for a
    /// passport until StopProgressPassport. The progress stays below 100; the reply sends 100.
    /// </summary>
    public class MyTimer
    {
        private volatile bool cardRunning;
        private volatile bool passportRunning;

        public void StartThread()
        {
            cardRunning = true;
            Run(() => cardRunning && !GL_SCR.sendSuccess, progress => GL_SCR.gl_serviceIDCard.OnCardLoadProgress(progress, 0));
        }

        public void StopTimer()
        {
            cardRunning = false;
        }

        public void StartProgressPassport()
        {
            passportRunning = true;
            Run(() => passportRunning, progress => GL_SCR.gl_serviceIDCard.OnCardLoadProgressPass(progress, 0));
        }

        public void StopProgressPassport()
        {
            passportRunning = false;
        }

        private static void Run(System.Func<bool> running, System.Action<int> send)
        {
            Thread thread = new Thread(() =>
            {
                for (int progress = 5; progress < 100; progress += 5)
                {
                    Thread.Sleep(100);
                    if (!running()) return;
                    try
                    {
                        send(progress);
                    }
                    catch (System.Exception)
                    {
                        return;
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
