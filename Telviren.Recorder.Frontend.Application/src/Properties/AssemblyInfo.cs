using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Telviren.Tests")]
