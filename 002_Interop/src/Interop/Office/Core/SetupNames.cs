namespace Interop.Office.Core
{
	internal enum SetupNames
	{
		strServerIP = 1,
		strServerPort,
		bAccess,
		strMD3DPartsPath,
		UsingType,
		StandAlone,
		Client,
		Server,
		BomTable1,
		BomTable2
	}
}
