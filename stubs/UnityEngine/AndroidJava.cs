// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity 4 JNI bridge, not available here): they reach
// the Java-side stand-ins in stubs/Android, found by their Java class name, and call them by reflection by name.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	// Marks a Java-side stand-in with the Java class name it stands for.
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class JavaClassAttribute : Attribute
	{
		public readonly string name;
		public JavaClassAttribute(string name) { this.name = name; }
	}

	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags kAny = BindingFlags.Public | BindingFlags.NonPublic;

		Type m_class;		// the Java class
		object m_object;	// the Java object (none for a class)

		// new <className>(args)
		public AndroidJavaObject(string className, params object[] args)
		{
			m_class = FindClass(className);
			object[] a = args ?? new object[0];
			ConstructorInfo ctor = null;
			foreach (ConstructorInfo c in m_class.GetConstructors(kAny | BindingFlags.Instance))
			{
				if (Matches(c.GetParameters(), a)) { ctor = c; break; }
			}
			if (ctor == null) throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + ".<init>");
			m_object = Invoke(ctor, null, a);
		}

		internal AndroidJavaObject(Type javaClass, object javaObject)
		{
			m_class = javaClass;
			m_object = javaObject;
		}

		public void Call(string methodName, params object[] args)
		{
			CallMethod(methodName, args, BindingFlags.Instance);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return FromJava<ReturnType>(CallMethod(methodName, args, BindingFlags.Instance));
		}

		// A static field of the class.
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			FieldInfo field = m_class.GetField(fieldName, kAny | BindingFlags.Static);
			if (field == null) throw new InvalidOperationException("java.lang.NoSuchFieldError: " + m_class.Name + "." + fieldName);
			return FromJava<FieldType>(field.GetValue(null));
		}

		// Lets go of the Java object.
		public void Dispose()
		{
			m_object = null;
		}

		object CallMethod(string methodName, object[] args, BindingFlags kind)
		{
			object[] a = args ?? new object[0];
			if (kind == BindingFlags.Instance && m_object == null)
				throw new InvalidOperationException("java.lang.NullPointerException: " + methodName + " on a disposed or static object");
			foreach (MethodInfo m in m_class.GetMethods(kAny | kind))
			{
				if (m.Name == methodName && Matches(m.GetParameters(), a)) return Invoke(m, m_object, a);
			}
			throw new InvalidOperationException("java.lang.NoSuchMethodError: " + m_class.Name + "." + methodName);
		}

		// As JNI: the Java signature comes from the arguments' own types (no widening); null fits any object.
		static bool Matches(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length != args.Length) return false;
			for (int i = 0; i < args.Length; i++)
			{
				Type p = parameters[i].ParameterType;
				if (args[i] == null ? p.IsValueType : args[i].GetType() != p) return false;
			}
			return true;
		}

		static object Invoke(MethodBase method, object target, object[] args)
		{
			try
			{
				return method is ConstructorInfo ? ((ConstructorInfo)method).Invoke(args) : method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// A Java object comes back wrapped; strings, numbers, booleans and arrays as they are.
		static T FromJava<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
			if (value == null) return default(T);
			return (T)value;
		}

		// The Java-side stand-in marked with that Java class name.
		internal static Type FindClass(string className)
		{
			foreach (Type t in typeof(AndroidJavaObject).Assembly.GetTypes())
			{
				JavaClassAttribute a = (JavaClassAttribute)Attribute.GetCustomAttribute(t, typeof(JavaClassAttribute));
				if (a != null && a.name == className) return t;
			}
			throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null)
		{
		}
	}
}
