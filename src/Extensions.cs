/*
 * Extension helpers: an overlap test between two BaseClass boxes, and raw char-to-byte copies used
 * by the XOR string helpers in MenuManager.
 */
using UnityEngine;
using System;

public static class Extensions {
	/// <summary>
	/// Builds each axis-aligned box from bcc2d's offset and size plus tc's position. Touching edges
	/// count as overlap: boxes spanning [-1,1] and [1,3] on x overlap there.
	/// </summary>
	public static bool Overlaps (this BaseClass c1, BaseClass c2) {
		float x1Min = c1.bcc2d.offset.x - c1.bcc2d.size.x*0.5f + c1.tc.position.x;
		float y1Min = c1.bcc2d.offset.y - c1.bcc2d.size.y*0.5f + c1.tc.position.y;
		float x1Max = c1.bcc2d.offset.x + c1.bcc2d.size.x*0.5f + c1.tc.position.x;
		float y1Max = c1.bcc2d.offset.y + c1.bcc2d.size.y*0.5f + c1.tc.position.y;
		
		float x2Min = c2.bcc2d.offset.x - c2.bcc2d.size.x*0.5f + c2.tc.position.x;
		float y2Min = c2.bcc2d.offset.y - c2.bcc2d.size.y*0.5f + c2.tc.position.y;
		float x2Max = c2.bcc2d.offset.x + c2.bcc2d.size.x*0.5f + c2.tc.position.x;
		float y2Max = c2.bcc2d.offset.y + c2.bcc2d.size.y*0.5f + c2.tc.position.y;
		
		if (x1Min <= x2Max && x1Max >= x2Min && y1Min <= y2Max && y1Max >= y2Min)
			return true;
		return false;
	}
	
	/// <summary>
	/// Copies the bytes directly into chars, two bytes per char, with no text encoding; it is the
	/// inverse of ToStraightBytes.
	/// </summary>
	public static string ToStraightString(this byte[] bytes)
	{
		char[] chars = new char[ bytes.Length / sizeof(char) ];
		Buffer.BlockCopy( bytes , 0 , chars , 0 , bytes.Length);
		return new string( chars );
	}
	
	/// Uses System.Buffer
	public static byte[] ToStraightBytes( this string str )
	{
		// "ab" becomes 4 bytes, the raw UTF-16 code units.
		byte[] bytes = new byte[ str.Length * sizeof( char ) ];
		Buffer.BlockCopy( str.ToCharArray(), 0 , bytes , 0 , bytes.Length );
		return bytes;
	}
}
