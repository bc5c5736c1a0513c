/*
 * With Pack = 1 the header is three 64-bit fields (24 bytes), and the version struct adds two
 * 16-bit numbers for 28 bytes with no padding.
 */
using System;
using System.Runtime.InteropServices;


namespace BraraVia.PanTiltZoom
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct KSPROPERTY_LP1_HEADER
	{
		public UInt64 ulFlags;
		public UInt64 ulReserved1;
		public UInt64 ulReserved2;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct KSPROPERTY_LP1_VERSION_S
	{
		KSPROPERTY_LP1_HEADER Header;
		UInt16 usMajor;
		UInt16 usMinor;
	}
}
