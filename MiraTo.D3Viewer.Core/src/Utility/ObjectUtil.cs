/*
 * Static helpers for comparing and cloning objects that may be null; the private constructor keeps
 * the class from being created outside itself.
 */
using System;
using System.Runtime.InteropServices;

namespace MiraTo.D3Viewer.Core.Utility
{
    public class ObjectUtil
    {
        private ObjectUtil()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsEquals(object obj1, object obj2)
        {
            if (obj1 != null)
            {
                return obj1.Equals(obj2);
            }

            // Here obj1 is null, so obj2 decides by comparing itself with null.
            if (obj2 != null)
            {
                return obj2.Equals(null);
            }

            return true;
        }

        public static object Clone(ICloneable obj)
        {
            if (obj == null)
            {
                return null;
            }
            return obj.Clone();
        }
    }
}
