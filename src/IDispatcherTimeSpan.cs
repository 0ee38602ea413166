using System;

namespace DsjFwInstaller
{
    /// <summary>
    /// The poll interval and the timeout of the revision check after a flash.
    /// </summary>
    public interface IDispatcherTimeSpan
    {
        TimeSpan TimeSpanInterval { get; set; }

        TimeSpan TimeSpanTimeOut { get; set; }
    }
}
