/*
 * Deep-copies objects by reflection. Primitives, enums and strings come back as the same value,
 * and arrays are rebuilt element by element. Other objects are created through their public
 * parameterless constructor, and their instance fields are cloned recursively.
 */
using System;
using System.Reflection;

namespace BRADEZA.SolviMex.Extensions.ValueTypes
{
    public static class ValueTypeExtensions
    {
        public static T DeepCopy<T>(this T obj)
        {
            // Unlike CloneProcedure, which returns null for null, a null top-level object throws.
            if (obj == null) throw new ArgumentNullException("Object is null");

            return (T)CloneProcedure<T>(obj);
        }

        private static object CloneProcedure<T>(object obj)
        {
            if (obj == null) return null;

            Type typeObj = obj.GetType();
            if (typeObj.IsPrimitive || typeObj.IsEnum || typeObj == typeof(string))
                return obj;

            if (typeObj.IsArray)
            {
                Type arrayType = typeObj.GetElementType();
                var arraySystem = obj as Array;
                // The copy keeps the element type and length, so an int[3] becomes a new int[3]
                // holding cloned elements.
                Array resultArray = Array.CreateInstance(arrayType, arraySystem.Length);
                for (int i = 0; i < arraySystem.Length; i++)
                    resultArray.SetValue(CloneProcedure<T>(arraySystem.GetValue(i)), i);
                return resultArray;
            }

            if (typeObj.IsClass || typeObj.IsValueType)
            {
                object result = null;
                // Without a public parameterless constructor, result stays null and null is
                // returned.
                if (typeObj.GetConstructor(Type.EmptyTypes) != null)
                {
                    result = Activator.CreateInstance(obj.GetType());

                    foreach (var field in typeObj.GetFields(
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    {
                        object fieldValue = field.GetValue(obj);
                        // Null fields are skipped, so the copy keeps whatever its constructor
                        // assigned.
                        if (fieldValue == null) continue;
                        field.SetValue(result, CloneProcedure<T>(fieldValue));
                    }
                }
                return result;
            }
            throw new ArgumentException("The object is unknown type");
        }
    }
}
