// Stand-in for the Unity engine's Android bridge: AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, AndroidJNI, jvalue (Java classes are the C# classes of the same full name)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
        private readonly object _obj;
        private readonly Type _type;

        internal AndroidJavaObject(object obj, Type type)
        {
            _obj = obj;
            _type = type;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(_obj, _type, BindingFlags.Instance, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(_obj, _type, BindingFlags.Instance, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(null, _type, BindingFlags.Static, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(null, _type, BindingFlags.Static, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo field = _type.GetField(fieldName, Any | BindingFlags.Static);
            return Convert<T>(field != null ? field.GetValue(null) : _type.GetProperty(fieldName, Any | BindingFlags.Static).GetValue(null));
        }

        public IntPtr GetRawObject()
        {
            return AndroidJNI.Handle(_obj);
        }

        public IntPtr GetRawClass()
        {
            return AndroidJNI.Handle(_type);
        }

        // The C# object behind a Java object, as the Java side sees it.
        internal static object Unwrap(object arg)
        {
            AndroidJavaObject jo = arg as AndroidJavaObject;
            return jo != null ? jo._obj : arg;
        }

        internal static object Wrap(object value)
        {
            if (value == null || value is AndroidJavaObject)
            {
                return value;
            }
            return new AndroidJavaObject(value, value.GetType());
        }

        internal static object Invoke(object target, Type type, BindingFlags kind, string name, object[] args)
        {
            args = args ?? new object[] { null };
            // A method is chosen by name and argument count alone, and the first such one wins
            // without any check of argument types, while Unity matches the Java method by a
            // signature built from the argument types.
            MethodInfo method = type.GetMethods(Any | kind).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                // A missing method, like a missing class in Find, raises a plain System.Exception
                // here, while Unity raises AndroidJavaException.
                throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + name);
            }
            ParameterInfo[] ps = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object v = Unwrap(args[i]);
                Type pt = ps[i].ParameterType;
                if (pt == typeof(AndroidJavaObject))
                {
                    v = Wrap(v);
                }
                else if (v is IConvertible && pt.IsPrimitive && v.GetType() != pt)
                {
                    v = System.Convert.ChangeType(v, pt);
                }
                values[i] = v;
            }
            try
            {
                return method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)Wrap(value);
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, Find(className))
        {
        }

        internal static Type Find(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className);
                if (t != null)
                {
                    return t;
                }
            }
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
    }

    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = new AndroidJavaClass(javaInterface);
        }

        // Called by the Java side: runs this proxy's method of that name.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            return (AndroidJavaObject)AndroidJavaObject.Wrap(AndroidJavaObject.Invoke(this, GetType(), BindingFlags.Instance, methodName, args));
        }
    }

#pragma warning disable CS8981 // Unity's name
    public struct jvalue
    {
        /// <summary>
        /// Only the object field l exists here, while Unity's jvalue also has the primitive fields
        /// z, b, c, s, i, j, f and d, so callers of this stub can pass only handles.
        /// </summary>
        public IntPtr l;
    }
#pragma warning restore CS8981

    public static class AndroidJNI
    {
        // Raw JNI handles: each object, class or method gets one number.
        private static readonly Dictionary<IntPtr, object> Objects = new Dictionary<IntPtr, object>();
        private static readonly Dictionary<object, IntPtr> Handles = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);

        internal static IntPtr Handle(object obj)
        {
            if (obj == null)
            {
                return IntPtr.Zero;
            }
            IntPtr h;
            if (!Handles.TryGetValue(obj, out h))
            {
                h = new IntPtr(Handles.Count + 1);
                Handles[obj] = h;
                Objects[h] = obj;
            }
            return h;
        }

        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
        {
            Type type = (Type)Objects[clazz];
            int count = CountArgs(sig);
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
            return Handle(method);
        }

        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            MethodInfo method = (MethodInfo)Objects[methodID];
            ParameterInfo[] ps = method.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                // A pointer parameter takes the raw value; an object one the object behind the handle.
                object o;
                values[i] = ps[i].ParameterType == typeof(IntPtr) ? args[i].l : (Objects.TryGetValue(args[i].l, out o) ? o : null);
            }
            // A failing method throws TargetInvocationException out of this call, while in JNI,
            // which Unity's AndroidJNI wraps, the Java exception stays pending and the call itself
            // returns normally.
            method.Invoke(Objects[obj], values);
        }

        // Number of arguments in a JNI signature such as "(ILjava/lang/String;[B)V".
        private static int CountArgs(string sig)
        {
            int count = 0;
            for (int i = 1; sig[i] != ')'; i++)
            {
                while (sig[i] == '[')
                {
                    i++;
                }
                if (sig[i] == 'L')
                {
                    i = sig.IndexOf(';', i);
                }
                count++;
            }
            return count;
        }
    }
}
