/*
 * Resolves serialized type names to types in any loaded assembly that carries this core assembly's
 * version, ignoring the version named in the stream, and caches each hit.
 */
using System;
using System.Collections;
namespace Evberen.Netmanage.Core.Controller
{
  using System.Reflection;
  using System.Runtime.Serialization;

  /// <summary>
  ///   Pruefung und Mapping fuer Core-Versionen beim Deserialisieren.
  /// </summary>
  public class NetmanageCoreSerializationBinder : SerializationBinder
  {
    private readonly Hashtable types = new Hashtable();
    private readonly Version requiredVersion;

    public NetmanageCoreSerializationBinder()
    {
      requiredVersion = typeof(NetmanageCoreSerializationBinder).Assembly.GetName().Version;
    }

    public override Type BindToType(string assemblyName, string typeName)
    {
      // The cache key combines type and assembly name, but the lookup below uses only typeName, so
      // streams naming different assembly versions resolve to the same type.
      var typeIdentifier = string.Format("{0}, {1}", typeName, assemblyName);
      var findResult = types[typeIdentifier] as Type;
      if (findResult == null)
      {
        findResult = GetVersionIndependentType(typeName);
        if (findResult != null)
        {
          // Only found types are cached; a miss returns null and repeats the full assembly scan on
          // the next call.
          types.Add(typeIdentifier, findResult);
        }
      }
      return findResult;
    }

    private Type GetVersionIndependentType(string typeName)
    {
      var fitsRequiredAssembly = Type.GetType(typeName);
      if (fitsRequiredAssembly != null)
      {
        return fitsRequiredAssembly;
      }

      foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (assembly != null)
        {
          if ((assembly.GetType(typeName) != null) && (assembly.GetName().Version == requiredVersion))
          {
            return assembly.GetType(typeName);
          }
        }
      }
      return null;
    }
  }
}
