// The tests drive the console's section controls, most of them internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Vision.Configuration.Tests")]
