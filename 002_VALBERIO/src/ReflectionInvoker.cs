/*
 * Holds an assembly, a type and a created instance for reflective use; both constructors hand off
 * to Initialize, with null or the given arguments.
 */
using System;
using System.Reflection;

sealed partial class ReflectionInvoker
{
    private Assembly assembly;
    private Type type;
    public object Instance;

    public ReflectionInvoker(string assemblyName, string typeName)
    {
        Initialize(assemblyName, typeName, null);
    }

    public ReflectionInvoker(string assemblyName, string typeName, object[] args)
    {
        Initialize(assemblyName, typeName, args);
    }
}
