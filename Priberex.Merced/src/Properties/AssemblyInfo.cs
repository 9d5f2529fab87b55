using System.Runtime.CompilerServices;

// The first commit's FileRdfEmitter2Test uses the indexer's internal emitting types.
[assembly: InternalsVisibleTo("Priberex.Tests")]
