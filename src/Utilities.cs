/*
 * Builds a new T and copies into it the public properties that F also has.
 */
using System.Reflection;
using System.Linq.Expressions;

using UnityEngine;
using UnityEngine.SceneManagement;

public class Utilities
{
    public Utilities()
    {}
	
	public static T Construct<F, T>(F Base) where T : F, new()
	{
        T instance = new T();
        PropertyInfo[] properties = typeof(F).GetProperties();
        foreach (PropertyInfo property in properties)
        {
            PropertyInfo target = typeof(T).GetProperty(property.Name, property.PropertyType);
            // A property is copied only if T has one with the same name and type that has a public
            // setter and no index parameters on either side.
            if (target != null && target.GetSetMethod() != null && property.GetIndexParameters().Length == 0 && target.GetIndexParameters().Length == 0)
            {
                // Reference-type values are assigned as they are, so the new object shares them
                // with Base.
                target.SetValue(instance, property.GetValue(Base, null), null);
            }
        }
        return instance;
    }
}
