/*
 * Exposes basic string operations as static methods that take and return object and cast
 * internally, each marked NoInlining so it stays a separate call; construction only runs a static
 * initializer that calls NoOpHelper.DoNothing.
 */
using System.Runtime.CompilerServices;
using Placeholders;
using Localization;
using System;
namespace Interop.Office.Core {
internal partial class ProcessString
{
[MethodImpl(MethodImplOptions.NoInlining)]
public ProcessString()
{
RunStaticInitializer();
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static int ToCharCode(char e)
{
return Convert.ToInt32(e);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static object ConcatStrings(object e, object o)
{
// A non-string argument throws InvalidCastException, while null concatenates as empty.
return string.Concat((string)e, (string)o);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static int IndexOfChar(object e, char o)
{
return ((string)e).IndexOf(o);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static object ToCharArray(object e)
{
return ((string)e).ToCharArray();
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static object SplitString(object e, object o)
{
// A null separator array makes Split break on whitespace.
return ((string)e).Split((char[])o);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static void RunStaticInitializer()
{
NoOpHelper.DoNothing();
}
}
}
