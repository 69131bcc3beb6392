using Xunit;

// The game and the engine stand-in keep their state in statics: tests that run the game's classes
// in this process share the "Engine" collection and run one at a time. Tests that run the host as
// a child process have their own state and run beside them.
[assembly: CollectionBehavior(CollectionBehavior.CollectionPerClass)]
