using System.Threading;
using RENBEVO;

namespace MyThreading
{
    /// <summary>
    /// Sends rising reading progress to the web page while a read runs: ReadingProgressE for an ID
    /// card until the reply is sent (GL_SCR.sendSuccess) or StopTimer, PPReadingProgressE for a
    /// passport until StopProgressPassport, and neither once the reply has sent its 100.
    /// </summary>
    public class MyTimer
    {
        private volatile bool cardRunning;
        private volatile bool passportRunning;

        public void StartThread()
        {
            cardRunning = true;
            GL_SCR.gl_serviceIDCard._Progress = 0;
            Run(() => cardRunning && !GL_SCR.sendSuccess && GL_SCR.gl_serviceIDCard._Progress < 100, progress => GL_SCR.gl_serviceIDCard.OnCardLoadProgress(progress, 0));
        }

        public void StopTimer()
        {
            cardRunning = false;
        }

        public void StartProgressPassport()
        {
            passportRunning = true;
            GL_SCR.gl_serviceIDCard._Progress_PP = 0;
            Run(() => passportRunning && GL_SCR.gl_serviceIDCard._Progress_PP < 100, progress => GL_SCR.gl_serviceIDCard.OnCardLoadProgressPass(progress, 0));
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
