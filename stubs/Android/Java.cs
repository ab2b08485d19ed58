// Stands in for Mono.Android's Java.Lang peers and Android.Runtime glue: plain managed objects, no JNI.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        /// <summary>
        /// The signature and connector arguments are dropped; Mono.Android's RegisterAttribute
        /// keeps them in its Signature and Connector properties.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception that escapes work on the main loop; Handled=true keeps it from being reported as a crash.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static bool Raise(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        public virtual void Dispose() { }

        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static explicit operator int(Object value) => ((Integer)value).IntValue();
    }

    public sealed class Void : Object { Void() { } }

    public sealed class Integer : Object
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public int IntValue() => value;
        public override string ToString() => value.ToString();
    }

    public sealed class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }

    public sealed class Double : Object
    {
        readonly double value;
        public Double(double value) { this.value = value; }
        public double DoubleValue() => value;
        /// <summary>
        /// A whole number prints without a decimal part here, so 1.0 gives "1", whereas Java's
        /// Double.toString gives "1.0".
        /// </summary>
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>A background thread; Dispose drops the peer only, the thread goes on as on Android until the app's process ends (DeviceHost.Stop).</summary>
    public class Thread : Object
    {
        [ThreadStatic] static System.Threading.CancellationToken process;
        readonly System.Threading.Thread thread;
        public Thread(Action run)
        {
            var token = Android.Host.DeviceHost.Process.Token;
            thread = new System.Threading.Thread(() =>
            {
                process = token;
                try { run(); }
                catch (OperationCanceledException) when (token.IsCancellationRequested) { }
                catch (System.Exception e) { Android.Host.DeviceHost.Crash(e); }
            }) { IsBackground = true };
        }
        public void Start() => thread.Start();
        public bool IsAlive => thread.IsAlive;
        public static void Sleep(long millis)
        {
            // Once DeviceHost.Process is cancelled, this throws OperationCanceledException,
            // whereas Java's Thread.sleep throws InterruptedException.
            if (process.WaitHandle.WaitOne(TimeSpan.FromMilliseconds(millis))) throw new OperationCanceledException(process);
        }
    }
}
