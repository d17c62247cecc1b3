using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Management;
using Xunit;

// The controller, the unit system and the report table factory are program-wide: tests that reach them must not run
// side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VisualAnalysis.Tests.Project
{
    /// <summary>
    /// Starts the controller the way the program does after its licence check, once for all tests.
    /// </summary>
    public static class VAStart
    {
        private static readonly object mLock = new object();
        private static bool mStarted;

        public static void Once(TestUI ui)
        {
            lock (mLock)
            {
                if (!mStarted)
                {
                    var launch = VA.Controller.Startup(null);
                    Assert.True(launch == LaunchAction.Start, "Start-up failed: " + string.Join(" | ", ui.Failures));
                    mStarted = true;
                }
            }
        }
    }
}
