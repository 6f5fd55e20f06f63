using System.CodeDom.Compiler;

namespace ValvoLio.License.Client
{
	[GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetProductNameCompletedEventHandler(object sender, GetProductNameCompletedEventArgs e);
}
