// Each app run is timed by the screen's waits, so runs are not made to share the machine's two cores.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
