using System;
using System.Threading;
using IXRARIX.Core.Licensing;
using IXRARIX.VisualAnalysis.Management;

/// <summary>
/// Lets a batch test run the program's batch mode in a process of its own, since batch mode ends
/// its process with the exit code: the test starts this assembly with DOTNET_STARTUP_HOOKS naming
/// it and VA_BATCH_TEST set, and the runtime calls <see cref="Initialize"/> first. It starts the
/// program as App.OnStartup does for batch mode, from the point after the licence check (which
/// needs a licence that tests do not have), then waits for Batch to end the process.
/// </summary>
internal class StartupHook
{
    public static void Initialize()
    {
        if (Environment.GetEnvironmentVariable("VA_BATCH_TEST") != "1")
        {
            return;
        }
        var args = Environment.GetCommandLineArgs()[1..];
        Product.Construct(IXRARIXProduct.VA, "VisualAnalysis", 23, "23.00.0003", new DateTime(2024, 6, 28), "66B2");
        Batch.Run(args);
        Thread.Sleep(Timeout.Infinite);
    }
}
