using System;
using Android.Runtime;

namespace Com.Obvavel.V2.Network {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.obvavel.v2.network']/interface[@name='HttpDownloadListener']"
	[Register ("com/obvavel/v2/network/HttpDownloadListener", "", "Com.Obvavel.V2.Network.IHttpDownloadListenerInvoker")]
	public interface IHttpDownloadListener : IJavaObject, IDisposable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/interface[@name='HttpDownloadListener']/method[@name='onDataReceived' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onDataReceived", "(I)V", "GetOnDataReceived_IHandler:Com.Obvavel.V2.Network.IHttpDownloadListenerInvoker, FenbeDor")]
		void OnDataReceived (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/interface[@name='HttpDownloadListener']/method[@name='onTotalSize' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("onTotalSize", "(J)V", "GetOnTotalSize_JHandler:Com.Obvavel.V2.Network.IHttpDownloadListenerInvoker, FenbeDor")]
		void OnTotalSize (long p0);

	}

}
