/*
 * Wraps the native calls that create, apply and free a serialized blob of layout frames. A zero
 * handle makes deserialization return false and makes freeing do nothing.
 */
using TeltaTro.MelsaNex.Controls;
using System;

namespace TeltaTro.MelsaNex.Interop
{
	public class LayoutFrameInterop
	{
		public static unsafe ulong CreateLayoutFrameBlob(long layoutWindow, int pageIndex, int itemNum)
		{
			return Module1.CreateLayoutFrameBlob(layoutWindow, pageIndex, itemNum);
		}

		public static unsafe bool DeserializeLayoutFrameBlob(long layoutWindow, UIntPtr handle)
		{
			bool ret = false;

			if (handle != UIntPtr.Zero)
			{
				ret = Module1.DeserializeLayoutFramesBlob(layoutWindow, (ulong)handle);
			}

			return ret;
		}

		public static unsafe void LayoutFramesBlobFreer(UIntPtr handle)
		{
			if (handle != UIntPtr.Zero)
			{
				Module1.FreeLayoutFramesBlob((ulong)handle);
			}
		}
	}
}
