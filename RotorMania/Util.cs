/*
 * Shared helpers: one seeded random generator, reflection-based listing of enum members, press
 * detection for keys and buttons, and an in-place array shuffle.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace RotorMania
{
    public sealed class Util
    {
        /// <summary>
        /// Seeded from the current millisecond, so only 1000 distinct sequences are possible.
        /// </summary>
        public static readonly Random Random = new Random(DateTime.Now.Millisecond);

        public static Enum[] GetEnumValues(Type enumType)
        {
            if (enumType.BaseType == typeof(Enum))
            {
                // Enum members are the type's public static fields, so reading each field's value
                // yields the members.
                System.Reflection.FieldInfo[] field = enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                Enum[] enums = new Enum[field.Length];
                for (int i = 0; i < enums.Length; i++)
                    enums[i] = (Enum)field[i].GetValue(null);
                return enums;
            }
            else
                throw new Exception("Given type is not an Enum type");
        }

        public static List<T> GetValues<T>()
        {
            Type type = typeof(T);
            List<T> list = new List<T>();
            // Unlike GetEnumValues, a non-enum type gives an empty list instead of an exception.
            if (type.IsEnum)
            {
                System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                foreach (System.Reflection.FieldInfo field in fields)
                    list.Add((T)field.GetValue(null));
            }
            return list;
        }

        public static bool SinglePress(Keys key, KeyboardState current, KeyboardState prev)
        {
            // True only on the frame the key goes down. Holding it down gives false on later
            // frames.
            return current.IsKeyDown(key) && prev.IsKeyUp(key);
        }

        public static bool SinglePress(Buttons button, GamePadState current, GamePadState prev)
        {
            return current.IsButtonDown(button) && prev.IsButtonUp(button);
        }

        internal static void Shuffle(object[] array)
        {
            const int MaxSwaps = 20;

            // Makes 20 random swaps, and a swap may pick the same element twice. The array needs
            // at least one element, since Random.Next(0) returns 0 and indexing an empty array
            // throws.
            for (int i = 0; i < MaxSwaps; i++)
            {
                int rnd1 = Random.Next(array.Length);
                int rnd2 = Random.Next(array.Length);
                object temp = array[rnd1];
                array[rnd1] = array[rnd2];
                array[rnd2] = temp;
            }
        }
    }
}
