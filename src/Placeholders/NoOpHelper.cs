using System.Runtime.CompilerServices;

namespace Placeholders
{
	internal class NoOpHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DoNothing()
		{
		}
	}
}
