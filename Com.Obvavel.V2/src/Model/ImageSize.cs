/*
 * Wraps a Java enum with two image-size constants so C# code can read them through JNI. class_ref
 * resolves the Java class and keeps its handle in java_class_handle, and every static member goes
 * through it. Each constant property and each of ValueOf and Values looks up its JNI field or
 * method ID on first use and caches it in a static field. Later calls reuse that ID and only
 * repeat the actual field read or method call.
 */
using System;
using Android.Runtime;

namespace Com.Obvavel.V2.Model {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.obvavel.v2.model']/class[@name='ImageSize']"
	[global::Android.Runtime.RegisterAttribute ("com/obvavel/v2/model/ImageSize", DoNotGenerateAcw=true)]
	public sealed class ImageSize : global::Java.Lang.Enum {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.obvavel.v2.model']/class[@name='ImageSize']/field[@name='IMAGE_SIZE_2048x1024']"
		[Register ("IMAGE_SIZE_2048x1024")]
		public static global::Com.Obvavel.V2.Model.ImageSize IMAGESIZE2048x1024 {
			get {
				// A zero ID means this constant has not been read yet; the field ID stays valid
				// for the class, so it is fetched once and reused.
				if (IMAGE_SIZE_2048x1024_jfieldId == IntPtr.Zero)
					IMAGE_SIZE_2048x1024_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "IMAGE_SIZE_2048x1024", "Lcom/obvavel/v2/model/ImageSize;");
				// The object is read from the Java static field on every access; only the field ID
				// is cached.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, IMAGE_SIZE_2048x1024_jfieldId);
				// TransferLocalRef gives the returned local reference to the wrapper, which
				// releases it, so no explicit DeleteLocalRef follows here.
				return global::Java.Lang.Object.GetObject<global::Com.Obvavel.V2.Model.ImageSize> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr IMAGE_SIZE_2048x1024_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.obvavel.v2.model']/class[@name='ImageSize']/field[@name='IMAGE_SIZE_5376x2688']"
		[Register ("IMAGE_SIZE_5376x2688")]
		public static global::Com.Obvavel.V2.Model.ImageSize IMAGESIZE5376x2688 {
			get {
				if (IMAGE_SIZE_5376x2688_jfieldId == IntPtr.Zero)
					IMAGE_SIZE_5376x2688_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "IMAGE_SIZE_5376x2688", "Lcom/obvavel/v2/model/ImageSize;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, IMAGE_SIZE_5376x2688_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Obvavel.V2.Model.ImageSize> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr IMAGE_SIZE_5376x2688_jfieldId;
		/// <summary>
		/// FindClass fills this on the first class_ref access and returns the stored handle
		/// afterwards, so the class is resolved once.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/obvavel/v2/model/ImageSize", ref java_class_handle);
			}
		}

		/// <summary>
		/// Gives the base wrapper the Java class and C# type it works with for this object.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ImageSize); }
		}

		/// <summary>
		/// Wraps an existing Java enum instance; transfer says whether this wrapper takes over the
		/// given reference.
		/// </summary>
		internal ImageSize (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.model']/class[@name='ImageSize']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/obvavel/v2/model/ImageSize;", "")]
		public static unsafe global::Com.Obvavel.V2.Model.ImageSize ValueOf (string name)
		{
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/obvavel/v2/model/ImageSize;");
			// The C# string is copied into a new Java string local reference, which must be freed
			// after the call.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_name);
				// For a name that matches no constant, Java's enum valueOf throws, and the finally
				// block below still runs.
				var __ret = global::Java.Lang.Object.GetObject<global::Com.Obvavel.V2.Model.ImageSize> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				// Runs on both return and exception, so the Java string is released in either
				// case.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.model']/class[@name='ImageSize']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/obvavel/v2/model/ImageSize;", "")]
		public static unsafe global::Com.Obvavel.V2.Model.ImageSize[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/obvavel/v2/model/ImageSize;");
			try {
				// GetArray turns the returned Java array into a C# array of ImageSize wrappers
				// and, with TransferLocalRef, releases the array's local reference.
				return (global::Com.Obvavel.V2.Model.ImageSize[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Obvavel.V2.Model.ImageSize));
			} finally {
			}
		}

	}
}
