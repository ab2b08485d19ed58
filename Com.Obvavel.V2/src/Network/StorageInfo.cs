/*
 * Wraps a Java object that carries three storage figures: free bytes, free image count and maximum
 * capacity. C# code reads and writes them through JNI, and Java code can reach C# overrides of
 * them. Each property accessor caches its Java method ID on first use and then calls that method
 * on Handle. For each accessor, a handler method builds and caches a delegate to a static n_
 * callback. That callback finds the C# wrapper for the Java this and forwards to the virtual
 * property, so a C# subclass's override answers calls that come from Java.
 */
using System;
using Android.Runtime;

namespace Com.Obvavel.V2.Network {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.obvavel.v2.network']/class[@name='StorageInfo']"
	[global::Android.Runtime.RegisterAttribute ("com/obvavel/v2/network/StorageInfo", DoNotGenerateAcw=true)]
	public class StorageInfo : global::Java.Lang.Object {
		/// <summary>
		/// FindClass fills this on the first class_ref access and reuses it afterwards.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/obvavel/v2/network/StorageInfo", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The accessors compare GetType() with this type to choose between a virtual and a
		/// nonvirtual Java call. ThresholdClass names the class whose implementation the nonvirtual
		/// call runs.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (StorageInfo); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether this wrapper takes over the given
		/// reference.
		/// </summary>
		protected StorageInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public unsafe StorageInfo () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a Java peer is already bound to this wrapper when the body runs, no second Java
			// object is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a C# subclass, the Java object is built from the subclass's own registered
				// Java type through its "()V" constructor. That way Java-side calls to the
				// accessors reach the subclass's overrides; the StorageInfo constructor ID would
				// build only a base instance.
				if (GetType () != typeof (StorageInfo)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// Ends the creation begun by StartCreateInstance for the subclass, after the
					// handle is already set on this wrapper.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// The new object's local reference is handed to the wrapper with TransferLocalRef,
				// so the wrapper owns it from here on.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}
		static Delegate cb_getFreeSpaceInBytes;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is created only when first requested and then shared by every instance.
		/// </summary>
		static Delegate GetGetFreeSpaceInBytesHandler ()
		{
			if (cb_getFreeSpaceInBytes == null)
				cb_getFreeSpaceInBytes = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetFreeSpaceInBytes);
			return cb_getFreeSpaceInBytes;
		}

		static long n_GetFreeSpaceInBytes (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because native__this belongs to the calling JNI frame and is not
			// released by this wrapper. Reading through the virtual property lets a subclass
			// override supply the value.
			StorageInfo __this = global::Java.Lang.Object.GetObject<StorageInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FreeSpaceInBytes;
		}
#pragma warning restore 0169

		static Delegate cb_setFreeSpaceInBytes_J;
#pragma warning disable 0169
		static Delegate GetSetFreeSpaceInBytes_JHandler ()
		{
			if (cb_setFreeSpaceInBytes_J == null)
				cb_setFreeSpaceInBytes_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_SetFreeSpaceInBytes_J);
			return cb_setFreeSpaceInBytes_J;
		}

		/// <summary>
		/// remainingSpace is passed straight to the virtual setter without any range check; a
		/// negative number is stored as given.
		/// </summary>
		static void n_SetFreeSpaceInBytes_J (IntPtr jnienv, IntPtr native__this, long remainingSpace)
		{
			StorageInfo __this = global::Java.Lang.Object.GetObject<StorageInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.FreeSpaceInBytes = remainingSpace;
		}
#pragma warning restore 0169

		static IntPtr id_getFreeSpaceInBytes;
		static IntPtr id_setFreeSpaceInBytes_J;
		public virtual unsafe long FreeSpaceInBytes {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/class[@name='StorageInfo']/method[@name='getFreeSpaceInBytes' and count(parameter)=0]"
			[Register ("getFreeSpaceInBytes", "()J", "GetGetFreeSpaceInBytesHandler")]
			get {
				if (id_getFreeSpaceInBytes == IntPtr.Zero)
					id_getFreeSpaceInBytes = JNIEnv.GetMethodID (class_ref, "getFreeSpaceInBytes", "()J");
				try {
					// When the object is a C# subclass, the call is made nonvirtually against
					// ThresholdClass. A virtual call would dispatch to the subclass's Java type,
					// whose method comes back into the C# override. An override that calls base
					// would then recurse without end. Unlike the cached virtual ID, the nonvirtual
					// method ID is looked up again on every call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallLongMethod  (Handle, id_getFreeSpaceInBytes);
					else
						return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFreeSpaceInBytes", "()J"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/class[@name='StorageInfo']/method[@name='setFreeSpaceInBytes' and count(parameter)=1 and parameter[1][@type='long']]"
			[Register ("setFreeSpaceInBytes", "(J)V", "GetSetFreeSpaceInBytes_JHandler")]
			set {
				if (id_setFreeSpaceInBytes_J == IntPtr.Zero)
					id_setFreeSpaceInBytes_J = JNIEnv.GetMethodID (class_ref, "setFreeSpaceInBytes", "(J)V");
				// One JValue on the stack carries the long argument. For example, setting 1024
				// passes a single jlong 1024, and no local reference needs freeing afterwards.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				try {
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setFreeSpaceInBytes_J, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFreeSpaceInBytes", "(J)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getFreeSpaceInImages;
#pragma warning disable 0169
		static Delegate GetGetFreeSpaceInImagesHandler ()
		{
			if (cb_getFreeSpaceInImages == null)
				cb_getFreeSpaceInImages = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFreeSpaceInImages);
			return cb_getFreeSpaceInImages;
		}

		static int n_GetFreeSpaceInImages (IntPtr jnienv, IntPtr native__this)
		{
			StorageInfo __this = global::Java.Lang.Object.GetObject<StorageInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the int from the virtual property, so a subclass override answers Java's
			// getFreeSpaceInImages.
			return __this.FreeSpaceInImages;
		}
#pragma warning restore 0169

		static Delegate cb_setFreeSpaceInImages_I;
#pragma warning disable 0169
		static Delegate GetSetFreeSpaceInImages_IHandler ()
		{
			if (cb_setFreeSpaceInImages_I == null)
				cb_setFreeSpaceInImages_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetFreeSpaceInImages_I);
			return cb_setFreeSpaceInImages_I;
		}

		static void n_SetFreeSpaceInImages_I (IntPtr jnienv, IntPtr native__this, int remainingPictures)
		{
			StorageInfo __this = global::Java.Lang.Object.GetObject<StorageInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.FreeSpaceInImages = remainingPictures;
		}
#pragma warning restore 0169

		static IntPtr id_getFreeSpaceInImages;
		static IntPtr id_setFreeSpaceInImages_I;
		/// <summary>
		/// Follows the FreeSpaceInBytes pattern with int signatures "()I" and "(I)V" instead of
		/// long ones.
		/// </summary>
		public virtual unsafe int FreeSpaceInImages {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/class[@name='StorageInfo']/method[@name='getFreeSpaceInImages' and count(parameter)=0]"
			[Register ("getFreeSpaceInImages", "()I", "GetGetFreeSpaceInImagesHandler")]
			get {
				if (id_getFreeSpaceInImages == IntPtr.Zero)
					id_getFreeSpaceInImages = JNIEnv.GetMethodID (class_ref, "getFreeSpaceInImages", "()I");
				try {
					// For an instance whose runtime type is StorageInfo itself, the cached ID and
					// a normal virtual call are used. For a subclass, the nonvirtual path runs the
					// StorageInfo implementation.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getFreeSpaceInImages);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFreeSpaceInImages", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/class[@name='StorageInfo']/method[@name='setFreeSpaceInImages' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setFreeSpaceInImages", "(I)V", "GetSetFreeSpaceInImages_IHandler")]
			set {
				if (id_setFreeSpaceInImages_I == IntPtr.Zero)
					id_setFreeSpaceInImages_I = JNIEnv.GetMethodID (class_ref, "setFreeSpaceInImages", "(I)V");
				JValue* __args = stackalloc JValue [1];
				// The int value is wrapped as a single JNI int argument for setFreeSpaceInImages.
				__args [0] = new JValue (value);
				try {
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setFreeSpaceInImages_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFreeSpaceInImages", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getMaxCapacity;
#pragma warning disable 0169
		static Delegate GetGetMaxCapacityHandler ()
		{
			if (cb_getMaxCapacity == null)
				cb_getMaxCapacity = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetMaxCapacity);
			return cb_getMaxCapacity;
		}

		static long n_GetMaxCapacity (IntPtr jnienv, IntPtr native__this)
		{
			StorageInfo __this = global::Java.Lang.Object.GetObject<StorageInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the long from the virtual property, so a subclass override answers Java's
			// getMaxCapacity.
			return __this.MaxCapacity;
		}
#pragma warning restore 0169

		static Delegate cb_setMaxCapacity_J;
#pragma warning disable 0169
		static Delegate GetSetMaxCapacity_JHandler ()
		{
			if (cb_setMaxCapacity_J == null)
				cb_setMaxCapacity_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_SetMaxCapacity_J);
			return cb_setMaxCapacity_J;
		}

		static void n_SetMaxCapacity_J (IntPtr jnienv, IntPtr native__this, long totalSpace)
		{
			StorageInfo __this = global::Java.Lang.Object.GetObject<StorageInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// totalSpace is forwarded unchanged to the virtual setter.
			__this.MaxCapacity = totalSpace;
		}
#pragma warning restore 0169

		static IntPtr id_getMaxCapacity;
		static IntPtr id_setMaxCapacity_J;
		/// <summary>
		/// Uses the same long-valued get and set pattern as FreeSpaceInBytes, with the "()J" and
		/// "(J)V" signatures of getMaxCapacity and setMaxCapacity.
		/// </summary>
		public virtual unsafe long MaxCapacity {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/class[@name='StorageInfo']/method[@name='getMaxCapacity' and count(parameter)=0]"
			[Register ("getMaxCapacity", "()J", "GetGetMaxCapacityHandler")]
			get {
				if (id_getMaxCapacity == IntPtr.Zero)
					id_getMaxCapacity = JNIEnv.GetMethodID (class_ref, "getMaxCapacity", "()J");
				try {
					if (GetType () == ThresholdType)
						return JNIEnv.CallLongMethod  (Handle, id_getMaxCapacity);
					else
						return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMaxCapacity", "()J"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obvavel.v2.network']/class[@name='StorageInfo']/method[@name='setMaxCapacity' and count(parameter)=1 and parameter[1][@type='long']]"
			[Register ("setMaxCapacity", "(J)V", "GetSetMaxCapacity_JHandler")]
			set {
				if (id_setMaxCapacity_J == IntPtr.Zero)
					id_setMaxCapacity_J = JNIEnv.GetMethodID (class_ref, "setMaxCapacity", "(J)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				try {
					// For a subclass, GetType() differs from ThresholdType, so setMaxCapacity is
					// called nonvirtually on the StorageInfo class to avoid re-entering a C#
					// override.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setMaxCapacity_J, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMaxCapacity", "(J)V"), __args);
				} finally {
				}
			}
		}

	}
}
