#region Using Directives

using System.Reflection;
using System.Runtime.CompilerServices;

#endregion

[assembly: AssemblyDescription("Valvolio Webservice Client Library")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("VALVOLIO, Inc.")]
[assembly: AssemblyProduct("Valvolio")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("3.9.2.17764")]

[assembly: AssemblyDelaySign(false)]

// The tests drive the add-in's internal windows and classes.
[assembly: InternalsVisibleTo("ValvoLio.OL.Addin.Tests")]
