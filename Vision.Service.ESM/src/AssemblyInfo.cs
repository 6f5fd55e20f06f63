// The tests run the jobs (internal classes) behind the service's licence gate.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Vision.Exchange.Archiving.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ValvoLio.Web.Tests")]
