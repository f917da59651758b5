using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace RuntimeHandles
{
	internal class ModuleHandleHelper
	{
		internal static ModuleHandle ModuleHandle;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle TypeHandleFromToken(int token)
		{
			return ModuleHandleHelper.ModuleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle FieldHandleFromToken(int token)
		{
			return ModuleHandleHelper.ModuleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		static ModuleHandleHelper()
		{
			ModuleHandleHelper.ModuleHandle = ((Module)((object[])GetAssemblyModules(ResolveTypeFromHandle(typeof(ModuleHandleHelper).TypeHandle).Assembly))[0]).ModuleHandle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysFalse()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type ResolveTypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyModules(object assembly)
		{
			return ((Assembly)assembly).GetModules();
		}
	}
}
