/*
 * Makes a deep copy of a serializable object by writing it to a memory stream with BinaryFormatter
 * and reading it back, with a binder that resolves types against this assembly.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Trace1300.Driver.MethodParameters
{
  internal static class ParameterCopyHelper
  {
    internal static T Clone<T>(T source)
    {
      // A null source returns default(T) without serializing.
      if (source == null)
        return default(T);

      if (!source.GetType().IsSerializable)
        throw new ArgumentException(String.Format("The type must be serializable: {0}", source));

      IFormatter formatter = new BinaryFormatter();
      using (Stream stream = new MemoryStream())
      {
        formatter.Binder = new Trace1300TypeSerializationBinder();
        formatter.Serialize(stream, source);
        // The stream is rewound here because Serialize leaves the position at the end.
        stream.Seek(0, SeekOrigin.Begin);
        return (T) formatter.Deserialize(stream);
      }
    }
  }

  internal sealed class Trace1300TypeSerializationBinder : SerializationBinder
  {
    public override Type BindToType(String assemblyName, String typeName)
    {
      // The assembly name from the stream is discarded, and each type name is looked up in the
      // executing assembly only.
      assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
      return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
    }
  }
}
