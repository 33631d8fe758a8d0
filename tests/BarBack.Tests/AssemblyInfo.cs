using Xunit;

// The app keeps its caches, databases and Application.Current in statics, as on a phone: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
