// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable):
// there is no Java VM, so each call prints what it was asked and gives back a default value; a
// Java object that is asked for is a new AndroidJavaObject that prints in its turn. A class wrapper
// holds no Java object, so an instance call on it fails, as in Unity; its static methods take
// CallStatic.
using System;
using System.Linq;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject
	{
		readonly string javaName;

		internal AndroidJavaObject(string javaName) { this.javaName = javaName; }

		public void Call(string methodName, params object[] args)
		{
			if (this is AndroidJavaClass)
				throw new InvalidOperationException("no non-static method " + javaName + "." + methodName + ": a class wrapper holds no object");
			Print(methodName, args);
		}

		public void CallStatic(string methodName, params object[] args) { Print(methodName, args); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Print(methodName, args);
			return Default<ReturnType>(javaName + "." + methodName + "()");
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Print(fieldName, null);
			return Default<FieldType>(javaName + "." + fieldName);
		}

		void Print(string member, object[] args)
		{
			Console.WriteLine("Android: " + javaName + "." + member + (args == null ? "" : "(" + string.Join(", ", args.Select(a => a is Delegate ? a.GetType().Name : a + "")) + ")"));
		}

		static T Default<T>(string javaName)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(javaName) : default(T);
		}

		public override string ToString() { return javaName; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
