using System.Runtime.CompilerServices;
using Placeholders;
using Localization;
using System;
namespace Interop.Office.Core {
internal partial class ProcessString
{
[MethodImpl(MethodImplOptions.NoInlining)]
internal int GetStringLength(string str)
{
// Characters with code 255 or above count as two display columns and all others as one, so "aé中"
// measures 4.
char[] array = str.ToCharArray();
int num = 0;
for (int num2 = 0; num2 < array.Length; num2++)
{
int num3 = ToCharCode(array[num2]);
if (num3 >= 255)
{
num += 2;
}
else
{
num++;
}
}
return num;
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal string BackStringByDouble(double val, int iLength)
{
string text = val.ToString();
int num = text.IndexOf('.');
if (num >= 0)
{
string text2 = text.Substring(num + 1);
int num2 = text2.Length;
// Pads the fraction with trailing digits up to iLength. A longer fraction is left as it is and
// never cut.
for (int num3 = num2; num3 < iLength; num3++)
{
text += StringTable.eh1msj65w(4952);
}
}
else
{
text = (string)ConcatStrings(text, StringTable.eh1msj65w(4958));
for (int num4 = 0; num4 < iLength; num4++)
{
text += StringTable.eh1msj65w(4964);
}
}
return text;
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal string BackStringByDouble(string doubleValue, int count)
{
try
{
if (count == 2)
{
float num = Convert.ToSingle(doubleValue);
num += 0.00499999f;
string text = num.ToString();
try
{
// Remove throws when fewer than two decimals follow the point, and the catch then keeps the text
// whole.
text = text.Remove(IndexOfChar((object)text, '.') + 3);
}
catch
{
}
return text;
}
if (count == 1)
{
float num2 = Convert.ToSingle(doubleValue);
num2 += 0.04999999f;
string text2 = num2.ToString();
try
{
text2 = text2.Remove(text2.IndexOf('.') + 2);
}
catch
{
}
return text2;
}
}
catch
{
}
// Counts other than 1 or 2, and text that fails to parse, come back unchanged.
return doubleValue;
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal string[] CutUnicodeString(string str, int LineLeth)
{
char[] array = (char[])ToCharArray2((object)str);
int num = 0;
string text = "";
for (int num2 = 0; num2 < array.Length; num2++)
{
int num3 = Convert.ToInt32(array[num2]);
// A wide character can push a line to LineLeth + 1 columns. A string that ends exactly at the
// width yields an empty last element.
if (num3 >= 255)
{
num += 2;
}
else
{
num++;
}
text = (string)ConcatStrings((object)text, (object)array[num2].ToString());
if (num >= LineLeth)
{
text += StringTable.eh1msj65w(4970);
num = 0;
}
}
// Input that already holds this separator character is split there too.
return (string[])SplitString((object)text, new char[1] { 'ぺ' });
}
[MethodImpl(MethodImplOptions.NoInlining)]
public ProcessString()
{
RunStaticInitializer();
VYe4NraLPQ14MXf17Nq(this);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static int ToCharCode(char e)
{
return Convert.ToInt32(e);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static object ConcatStrings(object e, object o)
{
return string.Concat((string)e, (string)o);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static int IndexOfChar(object e, char o)
{
return ((string)e).IndexOf(o);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static object ToCharArray2(object e)
{
return ((string)e).ToCharArray();
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static object SplitString(object e, object o)
{
return ((string)e).Split((char[])o);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static void RunStaticInitializer()
{
NoOpHelper.DoNothing();
}
}
}
