/*
 * Polls the running process list on a background task and reports once, through an
 * IProgress<bool>, when a process whose lower-cased name contains a fixed substring is found.
 * Start replaces the reporter and launches the loop, which sleeps, checks for cancellation, then
 * scans under a lock. Pause and Resume take the same lock, so a pause set during a scan applies
 * from the next pass, and a paused monitor keeps sleeping but skips scanning. Stop and Dispose
 * cancel the shared token, which ends the loop only after its current sleep.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using THControls;
using System.Diagnostics;

namespace Jalnetro.AppBar.Wpf
{
	class ProcessMonitor : IDisposable
	{
		/// <summary>
		/// Milliseconds slept before each scan, so a stop can take up to ten seconds to end the
		/// task.
		/// </summary>
		private const int DEFAULT_INTERVAL = 10000;

		public bool IsPaused { get; private set; }

		public bool ProcessFound { get; private set; }

		private readonly object lockObject = new object();

		private int interval;
		private IToolBarControl toolBarControl;
		private CancellationTokenSource tokenSource;
		private CancellationToken cancellationToken;
		private IProgress<bool> progress;

		public ProcessMonitor(IToolBarControl _toolBarControl)
		{
			interval = DEFAULT_INTERVAL;
			toolBarControl = _toolBarControl;
			tokenSource = new CancellationTokenSource();
			cancellationToken = tokenSource.Token;
			progress = new Progress<bool>();
		}

		public void Pause()
		{
			lock (lockObject)
			{
				IsPaused = true;
			}
		}

		public void Resume()
		{
			lock (lockObject)
			{
				IsPaused = false;
			}
		}

		public Task Start(IProgress<bool> progress)
		{
			this.progress = progress;
			var task = new Task(() =>
			{
				while (!cancellationToken.IsCancellationRequested)
				{
					Thread.Sleep(interval);
					CancelTaskIfRequired();

					lock (lockObject)
					{
						if (IsPaused)
						{
							continue;
						}

						Process[] processes = Process.GetProcesses();
						foreach (Process process in processes)
						{
							if (process.ProcessName.ToLower().Contains("lockdownbrowser"))
							{
								// ProcessFound is never reset, so true is reported at most once
								// for the life of the monitor; later matches just end the scan
								// early.
								if (ProcessFound)
								{
									break;
								}
								ProcessFound = true;
								progress.Report(true);
								break;
							}
						}
					}
				}
			}, cancellationToken);

			// Only faults are traced: the cancellation exception carries the task's own token, so
			// it ends the task as Canceled and does not reach this continuation.
			task.ContinueWith((t) => Trace.WriteLine("Error in method : " + t.Exception.ToString()),
				TaskContinuationOptions.OnlyOnFaulted);
			task.Start();
			return task;
		}

		public void Stop()
		{
			tokenSource.Cancel();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (tokenSource != null)
				{
					// Skips a second Cancel when Stop has already run, then releases the token
					// source.
					if (!tokenSource.IsCancellationRequested)
					{
						tokenSource.Cancel();
					}
					tokenSource.Dispose();
				}
			}
		}

		/// <summary>
		/// The exception is traced and thrown on, so a stop during a sleep ends the task as
		/// cancelled before another scan.
		/// </summary>
		private void CancelTaskIfRequired()
		{
			try
			{
				if (cancellationToken.IsCancellationRequested)
				{
					cancellationToken.ThrowIfCancellationRequested();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error in method: Process Monitor:" + ex.Message);
				throw;
			}
		}
	}
}
