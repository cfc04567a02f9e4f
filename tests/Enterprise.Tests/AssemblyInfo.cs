using Xunit;

// Parts share ports, the registry, the X display and files of the sample installation.
[assembly: CollectionBehavior( DisableTestParallelization = true )]
