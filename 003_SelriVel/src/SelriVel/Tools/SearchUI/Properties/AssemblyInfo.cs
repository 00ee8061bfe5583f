using System.Runtime.CompilerServices;

// The project sets GenerateAssemblyInfo=false, so its InternalsVisibleTo item is not emitted.
[assembly: InternalsVisibleTo("SelriVel.SearchUI.Tests")]
