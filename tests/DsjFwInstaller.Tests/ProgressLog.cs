using System;
using System.Collections.Generic;

namespace DsjFwInstaller.Tests
{
    /// <summary>
    /// Records each report on the reporting thread, unlike Progress, which posts it.
    /// </summary>
    class ProgressLog : List<int>, IProgress<int>
    {
        public void Report(int value)
        {
            Add(value);
        }
    }
}
