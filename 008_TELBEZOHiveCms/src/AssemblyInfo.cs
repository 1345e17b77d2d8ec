using System.Runtime.CompilerServices;

// The tests reach the internal builders (feedback, support) and commands.
[assembly: InternalsVisibleTo("HiveCms.Tests")]
