/*
 * Cast reads a public property named Instance by reflection and returns it as T. It returns null
 * when the property is absent or its value is not a T. JavaObjectWrapper carries any .NET value in
 * Obj.
 */
using System;
using System.Reflection;
using Java.Lang;

namespace Acquaint.Native.Droid.Helpers
{
    public static class ObjectTypeHelper
    {
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            var propInfo = obj.GetType().GetProperty("Instance");
            return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
        }
    }
    public class JavaObjectWrapper<T>  : Java.Lang.Object
    {
        public T Obj { get; set; }
    }
}
