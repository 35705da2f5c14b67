/*
 * Passes background work, as delegates taking a CancellationToken, from QueueBackgroundWorkItem
 * callers to whoever awaits DequeueAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Center.Business
{
    public interface IBackgroundTaskQueue
    {
        void QueueBackgroundWorkItem(Func<CancellationToken, Task> workItem);

        Task<Func<CancellationToken, Task>> DequeueAsync(CancellationToken cancellationToken);
    }
}
