/*
 * Stores one page image's pixel data and size, and passes them unchanged to a native print routine
 * from the UnityLib library when doPrint is called.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class Printing
{

	[DllImport("UnityLib")]
	private static extern void doPrintImage(int pageNum, IntPtr imageColors, Int32 imageBytesCount, int imageWidth, int imageHeight);

	public int pageNum;
	/// <summary>
	/// Only the address is passed, so the memory must stay valid until doPrint returns.
	/// </summary>
	public IntPtr imageColors;
	public int imageBytesCount;
	public int imageWidth;
	public int imageHeight;

	public void doPrint()
	{
		doPrintImage(pageNum, imageColors, imageBytesCount, imageWidth, imageHeight);
	}
}
