using ValvoLio.License.Common;
using QlmLicenseLib;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ValvoLio.License.Client
{
	[WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
	[GeneratedCode("wsdl", "2.0.50727.3038")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	public class Service : SoapHttpClientProtocol
	{
		private SendOrPostCallback GetProductNameOperationCompleted;

		private GetProductNameCompletedEventHandler getProductNameCompletedHandler;

		public event GetProductNameCompletedEventHandler GetProductNameCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				getProductNameCompletedHandler = (GetProductNameCompletedEventHandler)Delegate.Combine(getProductNameCompletedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				getProductNameCompletedHandler = (GetProductNameCompletedEventHandler)Delegate.Remove(getProductNameCompletedHandler, value);
			}
		}

		public Service()
		{
			base.Url = a.i("aAB0AHQAcAA6AC8ALwB3AGUAYgBzAGUAcgB2AGkAYwBlAC4AbABpAGMAZQBuAHMAZQAuAGMAbwBtAGEAcgBjAGgAaQB2AGUALgBjAG8AbQAvAHMAZQByAHYAaQBjAGUALgBhAHMAbQB4AA==");
		}

		[SoapDocumentMethod("http://tempuri.org/GetProductName", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetProductName(string ProductID)
		{
			string operationName = a.i("RwBlAHQAUAByAG8AZAB1AGMAdABOAGEAbQBlAA==");
			object[] results = Invoke(operationName, new object[1] { ProductID });
			return (string)results[0];
		}

		public IAsyncResult BeginGetProductName(string ProductID, AsyncCallback callback, object asyncState)
		{
			string operationName = a.i("RwBlAHQAUAByAG8AZAB1AGMAdABOAGEAbQBlAA==");
			return BeginInvoke(operationName, new object[1] { ProductID }, callback, asyncState);
		}

		public string EndGetProductName(IAsyncResult asyncResult)
		{
			object[] results = EndInvoke(asyncResult);
			return (string)results[0];
		}

		public void GetProductNameAsync(string ProductID)
		{
			GetProductNameAsync(ProductID, null);
		}

		public void GetProductNameAsync(string ProductID, object userState)
		{
			if (GetProductNameOperationCompleted == null)
			{
				GetProductNameOperationCompleted = OnGetProductNameOperationCompleted;
			}
			string operationName = a.i("RwBlAHQAUAByAG8AZAB1AGMAdABOAGEAbQBlAA==");
			InvokeAsync(operationName, new object[1] { ProductID }, GetProductNameOperationCompleted, userState);
		}

		private void OnGetProductNameOperationCompleted(object arg)
		{
			if (this.getProductNameCompletedHandler != null)
			{
				InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
				this.getProductNameCompletedHandler(this, new GetProductNameCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
			}
		}

		public new void CancelAsync(object userState)
		{
			base.CancelAsync(userState);
		}
	}
}
