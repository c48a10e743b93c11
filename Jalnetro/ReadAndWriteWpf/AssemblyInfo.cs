using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Jalnetro.Tests")]
