using System;
using System.Drawing;
using System.Globalization;

namespace IxlaRel.OpenGL.Res
{
	/// <summary>
	/// Screen density and language for resource loading. The DPI is read from the screen once
	/// (96 when it can't be read) and rounded to the nearest bucket, which gives Scale.
	/// </summary>
	public class FNResLoaderBase
	{
		private static readonly int[] DpiBuckets = { 96, 120, 144, 192 };

		/// <summary>
		/// When set, overrides the current UI culture's language.
		/// </summary>
		public static string ForceLanguage;

		protected static int resourceCount;
		protected static int resourceBytes;

		protected int realDpi;
		protected int dpi;

		public FNResLoaderBase()
		{
			realDpi = 96;
			try
			{
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
					realDpi = (int)Math.Round(g.DpiX);
			}
			catch { }
			dpi = DpiBuckets[0];
			foreach (int bucket in DpiBuckets)
				if (Math.Abs(bucket - realDpi) < Math.Abs(dpi - realDpi))
					dpi = bucket;
		}

		public float Scale
		{
			get { return dpi / 96f; }
		}

		public float RealScale
		{
			get { return realDpi / 96f; }
		}

		public int DPI
		{
			get { return dpi; }
		}

		public int RealDPI
		{
			get { return realDpi; }
		}

		public string DpiName
		{
			get { return dpi + "dpi"; }
		}

		/// <summary>
		/// Two-letter language of the forced language or of the current UI culture.
		/// </summary>
		public string Language
		{
			get { return String.IsNullOrEmpty(ForceLanguage) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : ForceLanguage; }
		}

		public static void GetInfo(out int resourceCount, out int resourceBytes)
		{
			resourceCount = FNResLoaderBase.resourceCount;
			resourceBytes = FNResLoaderBase.resourceBytes;
		}
	}
}
