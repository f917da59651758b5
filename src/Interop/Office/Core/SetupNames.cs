/*
 * Names setup entries as an enum, numbered one through ten.
 */
namespace Interop.Office.Core
{
	internal enum SetupNames
	{
		/// <summary>
		/// Zero is left unnamed, so default(SetupNames) matches no member.
		/// </summary>
		strServerIP = 1,
		strServerPort,
		bAccess,
		strMD3DPartsPath,
		UsingType,
		StandAlone,
		Client,
		Server,
		BomTB1,
		BomTB2
	}
}
