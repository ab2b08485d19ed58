using System;
using Android.Runtime;

namespace Com.Obvavel.V2.Network {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.obvavel.v2.network']/interface[@name='HttpEventListener']"
	[Register ("com/obvavel/v2/network/HttpEventListener", "", "Com.Obvavel.V2.Network.IHttpEventListenerInvoker")]
	public interface IHttpEventListener : IJavaObject, IDisposable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/interface[@name='HttpEventListener']/method[@name='onCheckStatus' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onCheckStatus", "(Z)V", "GetOnCheckStatus_ZHandler:Com.Obvavel.V2.Network.IHttpEventListenerInvoker, FenbeDor")]
		void OnCheckStatus (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/interface[@name='HttpEventListener']/method[@name='onCompleted' and count(parameter)=0]"
		[Register ("onCompleted", "()V", "GetOnCompletedHandler:Com.Obvavel.V2.Network.IHttpEventListenerInvoker, FenbeDor")]
		void OnCompleted ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/interface[@name='HttpEventListener']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onError", "(Ljava/lang/String;)V", "GetOnError_Ljava_lang_String_Handler:Com.Obvavel.V2.Network.IHttpEventListenerInvoker, FenbeDor")]
		void OnError (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/interface[@name='HttpEventListener']/method[@name='onObjectChanged' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onObjectChanged", "(Ljava/lang/String;)V", "GetOnObjectChanged_Ljava_lang_String_Handler:Com.Obvavel.V2.Network.IHttpEventListenerInvoker, FenbeDor")]
		void OnObjectChanged (string p0);

	}

}
