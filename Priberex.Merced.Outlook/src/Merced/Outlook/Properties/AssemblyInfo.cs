using System.Runtime.CompilerServices;

// The first commit's StyleManagerTests call StyleManager's internal members.
[assembly: InternalsVisibleTo("Priberex.Tests")]
