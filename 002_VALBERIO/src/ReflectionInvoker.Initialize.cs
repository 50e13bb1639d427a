using System;
using System.Reflection;

/// <summary>
/// The creating half of ReflectionInvoker: loads the assembly by name, finds the type by its full
/// name and creates it with the constructor that takes args (the default one when null).
/// </summary>
sealed partial class ReflectionInvoker
{
    private void Initialize(string assemblyName, string typeName, object[] args)
    {
        assembly = Assembly.Load(assemblyName);
        type = assembly.GetType(typeName, true);
        Instance = Activator.CreateInstance(type, args);
    }
}
