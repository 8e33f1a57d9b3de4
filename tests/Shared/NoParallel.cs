// The parts keep loggers, the Guide stand-in and other state in statics: run tests one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
