/*
 * Repeats one command on a background thread. The constructor prepares the thread and Start runs
 * it. Run then raises the begin event, the command event once or more, and the end event. The
 * abort event is the only state shared between the caller's thread and Run, and setting it ends
 * the wait between sends.
 */
using System;
using System.Threading;

namespace sytetoBTADevice
{
    /// <summary>
    /// Raises onPortCommand once (interval -1) or every interval milliseconds until Abort, between
    /// onPortCommandBeginSend and onPortCommandEndSend.
    /// </summary>
    public class SendIntervalThread
    {
        public event PortCommandEventHandler onPortCommand;
        public event PortCommandEventHandler onPortCommandBeginSend;
        public event PortCommandEventHandler onPortCommandEndSend;

        private PortCommand cmd;
        private decimal interval;
        private Thread thread;
        /// <summary>
        /// Manual reset keeps it signalled once set, so an Abort before Start still lets exactly
        /// one send out and then stops at the first wait.
        /// </summary>
        private ManualResetEvent abort = new ManualResetEvent(false);

        public SendIntervalThread(PortCommand cmd, decimal interval)
        {
            this.cmd = cmd;
            this.interval = interval;
            this.thread = new Thread(new ThreadStart(Run));
            // Background, so a repeat that is still running does not keep the process alive.
            this.thread.IsBackground = true;
        }
        public bool IsAlive
        {
            get
            {
                return this.thread.IsAlive;
            }
        }
        public void Start()
        {
            this.thread.Start();
        }
        /// <summary>
        /// Ends the thread after its current send; does not wait for it.
        /// </summary>
        public void Abort()
        {
            this.abort.Set();
        }
        private void Run()
        {
            PortCommandEventArgs e = new PortCommandEventArgs(this.cmd);
            DeviceInterface.Raise(this, this.onPortCommandBeginSend, e);
            do
            {
                DeviceInterface.Raise(this, this.onPortCommand, e);
            }
            while (this.interval >= 0 && !this.abort.WaitOne(TimeSpan.FromMilliseconds((double)this.interval)));
            // Raised after the loop in both cases, whether it ended by a single send or by Abort.
            DeviceInterface.Raise(this, this.onPortCommandEndSend, e);
        }
    }
}
