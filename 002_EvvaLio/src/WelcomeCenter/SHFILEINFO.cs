namespace WelcomeCenter {
	using System.Runtime.InteropServices;

	//
	// Retrieves information about an object in the 
	// file system, such as a file, folder, directory, or drive root.
	//
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
	public struct SHFILEINFO
	{
		/// <summary>
		/// Field order and types must match the native SHFILEINFO layout; reordering or resizing
		/// breaks marshalling.
		/// </summary>
		public System.IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		/// <summary>
		/// Fixed 260-character buffer; longer names are truncated when marshalled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
		public string szTypeName;
	};
}
