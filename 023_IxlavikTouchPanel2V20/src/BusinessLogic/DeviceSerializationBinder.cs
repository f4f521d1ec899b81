/*
 * Resolves the types named in a binary-serialized stream to types that can be loaded now, so data
 * written by earlier builds can be read into the current assembly. BindToType checks the recorded
 * assembly name. Names of several earlier builds get their namespace prefix rewritten and are
 * looked up in the executing assembly. Current names are looked up there unchanged, and any other
 * name goes through Type.GetType. If that yields nothing, the assembly is loaded explicitly and
 * searched once more, and a null result is traced and returned to the formatter.
 */
using System;
using System.Drawing.Design;
using System.Resources;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region class DeviceSerializationBinder
	public class DeviceSerializationBinder : SerializationBinder
	{
		public override Type BindToType
		(
			string assemblyName,
			string typeName
		)
		{
			Type type = null;
			// Exact matches cover bare assembly names, and the "Name," prefix covers full display
			// names with version, culture and key. This branch also fires on the type name's
			// namespace alone, whatever assembly is recorded.
			if (assemblyName == "TouchPanel2" || assemblyName.StartsWith("TouchPanel2,") || typeName.StartsWith("Ixlavik.TouchPanel2."))
			{
				System.Diagnostics.Trace.WriteLine(string.Format("I#Deserialization: Mapping Type '{0}' from assembly '{1}' to TouchPanel2V20", typeName, assemblyName));
				// Only the namespace prefix is rewritten, so a type keeps its relative name: a
				// type under the V11 namespace becomes the same type under the V20 namespace. The
				// rewritten name is also what the fallback below searches for.
				typeName = typeName.Replace("Ixlavik.TouchPanel2.", "Ixlavik.TouchPanel2V20.");
				type = System.Reflection.Assembly.GetExecutingAssembly().GetType(typeName);
			}
			else if (assemblyName == "TouchPanel2V11" || assemblyName.StartsWith("TouchPanel2V11,"))
			{
				System.Diagnostics.Trace.WriteLine(string.Format("I#Deserialization: Mapping Type '{0}' from assembly '{1}' to TouchPanel2V20", typeName, assemblyName));
				typeName = typeName.Replace("Ixlavik.TouchPanel2V11.", "Ixlavik.TouchPanel2V20.");
				type = System.Reflection.Assembly.GetExecutingAssembly().GetType(typeName);
			}
			else if (assemblyName == "TouchPanel2V12" || assemblyName.StartsWith("TouchPanel2V12,") ||
				assemblyName == "TouchPanel2_30_V12" || assemblyName.StartsWith("TouchPanel2_30_V12,") ||
				assemblyName == "TouchPanel2_12_V10" || assemblyName.StartsWith("TouchPanel2_12_V10,") ||
				assemblyName == "TouchPanel2_100_V10" || assemblyName.StartsWith("TouchPanel2_100_V10,"))
			{
				System.Diagnostics.Trace.WriteLine(string.Format("I#Deserialization: Mapping Type '{0}' from assembly '{1}' to TouchPanel2V20", typeName, assemblyName));
				typeName = typeName.Replace("Ixlavik.TouchPanel2V12.", "Ixlavik.TouchPanel2V20.");
				type = System.Reflection.Assembly.GetExecutingAssembly().GetType(typeName);
			}
			else if (assemblyName == "TouchPanel2V13" || assemblyName.StartsWith("TouchPanel2V13,") ||
				assemblyName == "TouchPanel2_30_V13" || assemblyName.StartsWith("TouchPanel2_30_V13,") ||
				assemblyName == "TouchPanel2_12_V11" || assemblyName.StartsWith("TouchPanel2_12_V11,") ||
				assemblyName == "TouchPanel2_100_V11" || assemblyName.StartsWith("TouchPanel2_100_V11,"))
			{
				System.Diagnostics.Trace.WriteLine(string.Format("I#Deserialization: Mapping Type '{0}' from assembly '{1}' to TouchPanel2V20", typeName, assemblyName));
				typeName = typeName.Replace("Ixlavik.TouchPanel2V13.", "Ixlavik.TouchPanel2V20.");
				type = System.Reflection.Assembly.GetExecutingAssembly().GetType(typeName);
			}
			else if (assemblyName == "TouchPanel2V20" || assemblyName.StartsWith("TouchPanel2V20,") ||
				assemblyName == "TouchPanel2_30_V20" || assemblyName.StartsWith("TouchPanel2_30_V20,") ||
				assemblyName == "TouchPanel2_12_V20" || assemblyName.StartsWith("TouchPanel2_12_V20,") ||
				assemblyName == "TouchPanel2_100_V20" || assemblyName.StartsWith("TouchPanel2_100_V20,"))
			{
				// Types already in the current namespace need no rewriting and are not traced.
				type = System.Reflection.Assembly.GetExecutingAssembly().GetType(typeName);
			}
			else
			{
				System.Diagnostics.Trace.WriteLine(string.Format("2#Deserialization: Using Type '{0}' from assembly '{1}'", typeName, assemblyName));
				// Builds an assembly-qualified name of the form "type, assembly".
				type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
			}
			// Reached when the mapped name does not exist in the executing assembly or
			// Type.GetType found nothing.
			if (type == null)
			{
				// Force loading of assembly
				System.Reflection.Assembly assemblyLoaded = System.Reflection.Assembly.Load(assemblyName);
				if (assemblyLoaded == null)
				{
					assemblyLoaded = System.Reflection.Assembly.LoadWithPartialName(assemblyName);
				}
				// Get type
				if (assemblyLoaded != null)
				{
					type = assemblyLoaded.GetType(typeName);
				}
				if (type == null)
				{
					// The null is still returned, leaving it to the formatter to report the
					// failure.
					System.Diagnostics.Trace.WriteLine(string.Format("E#Deserialization: Could not load type '{0}' from assembly '{1}'", typeName, assemblyName));
				}
			}
			return type;
		}
	}
	#endregion
}
