using System;
using System.Runtime.InteropServices;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Windows calls for touch gestures, the on-screen keyboard and system metrics. Where Windows is not
	/// there to answer (user32 missing), each call fails the way Windows refuses it: no gestures, no
	/// window found, nothing sent, metrics of 0.
	/// </summary>
	public static class FNWin32Api
	{
		/// <summary>
		/// Which gestures a window wants and blocks.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct GESTURECONFIG
		{
			public int dwID;
			public int dwWant;
			public int dwBlock;

			public GESTURECONFIG(int id, int want, int block)
			{
				dwID = id;
				dwWant = want;
				dwBlock = block;
			}
		}

		/// <summary>
		/// A point in screen coordinates, as short values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct POINTS
		{
			public short x;
			public short y;
		}

		/// <summary>
		/// A gesture message's details.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct GESTUREINFO
		{
			public int cbSize;
			public int dwFlags;
			public int dwID;
			public IntPtr hwndTarget;
			public POINTS ptsLocation;
			public int dwInstanceID;
			public int dwSequenceID;
			public ulong ullArguments;
			public int cbExtraArgs;

			/// <summary>
			/// An empty gesture info with its size set, ready for GetGestureInfo.
			/// </summary>
			/// <param name="flags">Initial flags.</param>
			public GESTUREINFO(int flags)
			{
				this = default(GESTUREINFO);
				cbSize = Marshal.SizeOf(typeof(GESTUREINFO));
				dwFlags = flags;
			}
		}

		public static bool SetGestureConfig(IntPtr hwnd, GESTURECONFIG[] configs)
		{
			try
			{
				return NativeSetGestureConfig(hwnd, 0, (uint)configs.Length, configs, (uint)Marshal.SizeOf(typeof(GESTURECONFIG)));
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				return false;
			}
		}

		public static bool GetGestureInfo(IntPtr lParam, ref GESTUREINFO info)
		{
			try
			{
				return NativeGetGestureInfo(lParam, ref info);
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				return false;
			}
		}

		public static int GetSystemMetrics(int index)
		{
			try
			{
				return NativeGetSystemMetrics(index);
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				return 0;
			}
		}

		public static IntPtr FindWindow(string className, string windowName)
		{
			try
			{
				return NativeFindWindow(className, windowName);
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				return IntPtr.Zero;
			}
		}

		public static IntPtr FindWindow(string className, int windowName)
		{
			return windowName == 0 ? FindWindow(className, null) : IntPtr.Zero;
		}

		public static IntPtr SendMessage(IntPtr hwnd, int msg, int wParam, int lParam)
		{
			try
			{
				return NativeSendMessage(hwnd, msg, new IntPtr(wParam), new IntPtr(lParam));
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				return IntPtr.Zero;
			}
		}

		public static bool PostMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			try
			{
				return NativePostMessage(hwnd, msg, wParam, lParam);
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				return false;
			}
		}

		/// <summary>
		/// Fill a block of memory with a byte value. Done here rather than by the system, so it
		/// works everywhere.
		/// </summary>
		/// <param name="dest">Start of the block.</param>
		/// <param name="length">Number of bytes.</param>
		/// <param name="fill">Byte value.</param>
		public static unsafe void FillMemory(IntPtr dest, uint length, byte fill)
		{
			byte* p = (byte*)dest;
			for (uint i = 0; i < length; i++)
				p[i] = fill;
		}

		[DllImport("user32.dll", EntryPoint = "SetGestureConfig", SetLastError = true)]
		private static extern bool NativeSetGestureConfig(IntPtr hwnd, uint reserved, uint count, [In] GESTURECONFIG[] configs, uint size);

		[DllImport("user32.dll", EntryPoint = "GetGestureInfo", SetLastError = true)]
		private static extern bool NativeGetGestureInfo(IntPtr gestureInfo, ref GESTUREINFO info);

		[DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
		private static extern int NativeGetSystemMetrics(int index);

		[DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr NativeFindWindow(string className, string windowName);

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
		private static extern IntPtr NativeSendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool NativePostMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);
	}
}
