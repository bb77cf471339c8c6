// Stand-in for the JNI wrapper that the generated Java class wrappers derive from. There is no JVM:
// CreateInstance prints the Java class and its arguments.
using System;
using UnityEngine;

namespace Google.Developers
{
    public class JavaObjWrapper
    {
        public JavaObjWrapper()
        {
        }

        public JavaObjWrapper(IntPtr rawObject)
        {
        }

        protected void CreateInstance(string className, object[] args)
        {
            Debug.Log($"Java: new {className}({string.Join(", ", args)})");
        }
    }
}
