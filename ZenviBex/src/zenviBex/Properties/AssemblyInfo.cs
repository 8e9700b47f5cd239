using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("ZenviBex")]
[assembly: AssemblyProduct("ZenviBex")]
[assembly: AssemblyVersion("1.20.0.0")]
[assembly: AssemblyFileVersion("1.20.0.0")]
[assembly: InternalsVisibleTo("ZenviBex.Tests")]
